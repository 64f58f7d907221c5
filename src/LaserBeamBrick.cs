using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every few seconds it fires a beam at the ball for 1.5 s, pushing the ball away from the brick.
/// </summary>
public class LaserBeamBrick : MonoBehaviour
{
    public float sonicBeamTreshold = 7f, sonicBeamRangeTreshold = 2f;

    Rigidbody2D ballRB;
    LineRenderer sonicBeamLR;
    bool isSonicBeam;

    // Start is called before the first frame update
    void Start()
    {
        if (GameManager.Instance.ballController)
        {
            ballRB =  GameManager.Instance.ballController.ballRigidbody;
        }

        sonicBeamLR = GetComponentInChildren<LineRenderer>();
        StartCoroutine(SonicBeam());
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.gameState == GameState.PLAYING)
        {
            if (isSonicBeam == true)
            {
                // Re-reads the rigidbody when the ball changes or was not ready in Start.
                if (!ballRB)
                   ballRB = GameManager.Instance.ballController.ballRigidbody;
                sonicBeamLR.SetPosition(0, transform.position);
                sonicBeamLR.SetPosition(1, ballRB.gameObject.transform.position);
                // Pushes the ball with a force of 7, scaled by the frame's share of a physics step so
                // it does not depend on frame rate; this does not use the public threshold fields.
                ballRB.AddForce((ballRB.gameObject.transform.position - transform.position).normalized * 7f * Time.deltaTime / Time.fixedDeltaTime);
            }
        }
        else
        {
            // Turns the beam off when play stops, unless the game has finished.
            if(GameManager.Instance.isGameFinished == false)
                ActivateSonicBeam(false);
        }
    }

    //SonicBeam effect animation
    IEnumerator SonicBeam()
    {
        if (GameManager.Instance.isLevelDesigner == false)
        {
            sonicBeamLR.gameObject.SetActive(false);
            while (true)
            {
                // For example, 7 ± 2 gives a random wait of 5 to 9 seconds between beams.
                yield return new WaitForSeconds(UnityEngine.Random.Range(sonicBeamTreshold - sonicBeamRangeTreshold, sonicBeamTreshold + sonicBeamRangeTreshold));
                if (GameManager.Instance.gameState == GameState.PLAYING)
                {
                    ActivateSonicBeam(true);
                    yield return new WaitForSeconds(1.5f);
                    ActivateSonicBeam(false);
                }
            }
        }
    }

    //Activating sonic beam
    void ActivateSonicBeam(bool isActive)
    {
        // The beam never turns on in the level designer.
        if (GameManager.Instance.isLevelDesigner == false)
        {
            sonicBeamLR.gameObject.SetActive(isActive);
            isSonicBeam = isActive;
        }
    }
}
