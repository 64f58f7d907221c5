/*
 * Teleports a ball that enters this trigger. The ball is pulled to the centre, spun and shrunk
 * over half a second, then reappears either at the spawn particle or at a random point in the
 * upper half of the screen. It is then pushed toward a random point on the player's row. The
 * object destroys itself once the game is finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BlackHoleManager : MonoBehaviour
{
    public bool isStaticBlackHole;
    public ParticleSystem spawnPoint;

    Vector2 throwingVector;
    /// <summary>
    /// Stays set for the whole coroutine, so any ball entering during the half-second tween is
    /// ignored rather than starting a second teleport.
    /// </summary>
    bool isMoveBegin;
    Vector3 randomSpawnPoint;
    Vector3 ballStartingScale;

    BallController currentBall;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //If game finished, destroy
        if (GameManager.Instance.isGameFinished == true)
            Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            #region Checking for Item Collect
            case "Ball":
                if (isMoveBegin == false)
                {
                    currentBall = collision.GetComponent<BallController>();
                    currentBall.BeginPortalEffect();
                    StartCoroutine(BlackHoleSyndromBegin(currentBall));
                }
                break;
                #endregion
        }
    }

    IEnumerator BlackHoleSyndromBegin(BallController currBall)
    {
        isMoveBegin = true;
        // Saved before the scale tween shrinks the ball to zero, so the size can be restored after
        // the jump.
        ballStartingScale = currBall.transform.localScale;
        currBall.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, currBall.transform.position.z);
        currBall.transform.DOSpiral(.5f, Vector3.forward, SpiralMode.ExpandThenContract, 3f, 25f);
        currBall.transform.DOScale(Vector3.zero, .5f);

        yield return new WaitForSeconds(.5f);

        // The ball may be destroyed during the wait. Unity's null check then skips the teleport,
        // but isMoveBegin is still cleared below.
        if (currBall != null)
        {
            if(isStaticBlackHole == true)
            {
                currBall.transform.position = spawnPoint.transform.position;
            }
            else
            {
                // With screenWidth 10 and screenHeight 20, x falls in -5..5 and y in 0..10. The
                // particle is moved to the same spot.
                randomSpawnPoint = new Vector3(UnityEngine.Random.Range(GameManager.Instance.screenWidth / -2f, GameManager.Instance.screenWidth / 2f),
                UnityEngine.Random.Range(0f, GameManager.Instance.screenHeight / 2f), currBall.transform.position.z);

                currBall.transform.position = randomSpawnPoint;
                spawnPoint.transform.position = randomSpawnPoint;
            }
            currBall.transform.localScale = ballStartingScale;
            spawnPoint.Play();
            currBall.EndPortalEffect();
            // The direction is measured from the black hole's position, not from the ball's new
            // one. Normalizing gives a force of length 1.5 at any distance.
            throwingVector = new Vector2(UnityEngine.Random.Range(GameManager.Instance.screenLeftPoint, GameManager.Instance.screenRightPoint),
                 GameManager.Instance.playerController.transform.position.y) - new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
            if (currBall != null)
                currBall.ApplyForce(throwingVector.normalized * 1.5f);
        }

        isMoveBegin = false;
    }
}
