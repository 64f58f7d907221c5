/*
 * Runs a timed shield. BeginShield restarts the ActivateShield coroutine, which grows the circle
 * from zero to scale 4 in 0.25 seconds, shows the effect, punches the scale, and calls
 * DeactivateShield after 10 seconds. While the shield is up, any trigger not tagged CannonBonus,
 * Ball, Bonus or FireAmmo is destroyed and an explosion is spawned at its position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ShieldCircle : MonoBehaviour
{
    public GameObject shieldExplosion;
    private IEnumerator shieldCoroutine;
    public GameObject shieldEffect;
    // Start is called before the first frame update
    void Start()
    {
    }
    private void OnDisable()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
    public void BeginShield()
    {
        // Stopping the stored coroutine first means a repeat call restarts the full 10-second
        // timer instead of running two timers.
        if (shieldCoroutine != null)
        {
            StopCoroutine(shieldCoroutine);
        }
        shieldCoroutine = ActivateShield();
        StartCoroutine(shieldCoroutine);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.tag.Equals("CannonBonus") && !collision.tag.Equals("Ball") && !collision.tag.Equals("Bonus")&& !collision.tag.Equals("FireAmmo"))
        {
            Instantiate(shieldExplosion, collision.transform.position, Quaternion.identity);
            Destroy(collision.gameObject);
        }
    }
    IEnumerator ActivateShield()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(4, 0.25f);
        yield return new WaitForSeconds(0.25f);
        shieldEffect.SetActive(true);
        transform.DOPunchScale(new Vector3(.5f, .5f, .5f), .8f, 3, 1);
        yield return new WaitForSeconds(10f);
        DeactivateShield();
    }
    /// <summary>
    /// Can also be called from outside before the timer ends. Stopping the coroutine keeps it from
    /// running its own deactivation later.
    /// </summary>
    public void DeactivateShield()
    {
        if (shieldCoroutine != null)
        {
            StopCoroutine(shieldCoroutine);
        }
        shieldEffect.SetActive(false);
        transform.DOScale(0, 0.25f);
        this.gameObject.SetActive(false);
    }
}
