using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pops the text in, then floats it upward while shrinking it, and destroys it after 1.5 seconds in
/// all.
/// </summary>
public class BonusLevelTextAnims : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(TextAnimation());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator TextAnimation()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(0.05f, 0.2f);
        yield return new WaitForSeconds(.5f);
        // Moves to the top edge of an orthographic camera centred at y = 0.
        transform.DOMove(new Vector3(0f, Camera.main.orthographicSize, 0f), 1f);
        transform.DOScale(Vector3.zero, 1f);
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
