/*
 * Pushes any Ball or InteractiveBrick staying inside its 2D trigger along the negative up axis
 * with arrowForce, until the game finishes. Dynamic arrows push along their own axis and bob back
 * and forth with DOTween; static ones use the parent's axis.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ArrowManager : MonoBehaviour
{
    public bool isDynamic;
    public float arrowForce = 50f;

    void Start ()
    {
        if (isDynamic)
        {
            StartCoroutine(MoveArrow());
        }
    }

    private void Update()
    {
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (!GameManager.Instance.isGameFinished)
        {
            if (collision.tag.Equals("Ball") || collision.tag.Equals("InteractiveBrick"))
            {
                if (!isDynamic)
                {
                    // Force is added on every physics step the collider stays inside, so rotating
                    // the parent re-aims a static arrow.
                    collision.gameObject.GetComponent<Rigidbody2D>().AddForce(-transform.parent.up * arrowForce);
                }
                else
                {
                    collision.gameObject.GetComponent<Rigidbody2D>().AddForce(-transform.up * arrowForce);
                }
            }
        }
    }

    private IEnumerator MoveArrow()
    {
        while (true)
        {
            // Each half-cycle tweens half a unit and waits 0.5 s, returning to the start.
            gameObject.transform.DOMove(transform.position + transform.up / -2f, .5f);
            
            yield return new WaitForSeconds(.5f);
            gameObject.transform.DOMove(transform.position - transform.up / -2f, .5f);
            
            yield return new WaitForSeconds(.5f);
        }
    }
}
