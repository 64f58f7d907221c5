/*
 * Makes a trigger follow the active ball during play and otherwise drift toward y 4.5. Touching a
 * "Ball" stops and shakes it for a second, then throws it downward with a random x. Following then
 * pauses for two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BallDestroyer : MonoBehaviour
{
    public float followSpeed;
    [Range(1, 2)]
    public float throwForce;
    private CircleCollider2D thiscollider;
    private bool isBallThrown;
    private IEnumerator GoHomeCoroutine;

    void Start()
    {
        thiscollider = GetComponent<CircleCollider2D>();
    }

    void Update()
    {
        // Larger followSpeed means slower catch-up; a 0.02 s frame with followSpeed 0.5 closes 4%
        // of the gap.
        if (GameManager.Instance.gameState == GameState.PLAYING && !isBallThrown)
            transform.position = Vector2.Lerp(transform.position, GameManager.Instance.ballController.transform.position, Time.deltaTime / followSpeed);
        else transform.position =  Vector2.Lerp(transform.position, new Vector2(transform.position.x, 4.5f), Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Ball"))
        {
            StartCoroutine(ThrowBall(collision.GetComponent<BallController>()));
        }
    }

    IEnumerator ThrowBall(BallController currBall)
    {
        // Keeps further contacts from starting overlapping throws during the shake.
        thiscollider.enabled = false;
        currBall.StopBall();
        currBall.transform.DOShakePosition(1, 0.2f, 100);

        yield return new WaitForSeconds(1);

        // The ball may be destroyed during the one-second wait.
        if (currBall != null)
        {
            currBall.ApplyForce(new Vector2(UnityEngine.Random.Range(GameManager.Instance.screenBorders.usableXLeft, GameManager.Instance.screenBorders.usableXRight), -throwForce));
        }

        // Stopping the older GoHome keeps it from clearing isBallThrown early.
        if (GoHomeCoroutine != null)
        {
            StopCoroutine(GoHomeCoroutine);
        }

        GoHomeCoroutine = GoHome();
        StartCoroutine(GoHomeCoroutine);

        yield return new WaitForSeconds(0.5f);
        thiscollider.enabled = true;
    }

    IEnumerator GoHome()
    {
        isBallThrown = true;
        yield return new WaitForSeconds(2);
        isBallThrown = false;

    }

}
