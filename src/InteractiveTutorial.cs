/*
 * Runs the aiming tutorial on levels 1 to 3 in two phases, driven by clicks and by GameManager's
 * game state. In the first phase, while the game is IDLE, a hand sweeps between x = -2 and x = 2,
 * and the aiming dots follow it. Releasing after the dots have shown starts the second phase, in
 * which the hand sweeps again and the player is dragged along with it. A click during PLAYING then
 * ends the tutorial and throws the ball.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class InteractiveTutorial : MonoBehaviour {
    int totalDotCount = 10;
    Vector2 dotFreq;
    public GameObject tutorialHand;

    bool isTutorialFirstPhaseBegin, isTutorialSecondPhaseBegin;
    bool isFirstPhaseEnd, isSecondPhaseEnd;
    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        // Does nothing until the player's starting animation ends, on levels below 4, or while the
        // game is frozen.
        if (GameManager.Instance.currentLevel < 4 && GameManager.Instance.gameState != GameState.FREEZE && GameManager.Instance.playerController.isStartingAnimEnd) {
            if (!isFirstPhaseEnd && GameManager.Instance.gameState == GameState.IDLE) {
                CalculateDotsAccordingToTutorialHand ();
            }

            if (!isSecondPhaseEnd && GameManager.Instance.gameState == GameState.PLAYING && isTutorialSecondPhaseBegin) {
                // Vector2.Lerp clamps t to 1, and 300 * deltaTime is 5 at 60 fps, so the player
                // snaps to the hand's x each frame while keeping its own y.
                GameManager.Instance.playerController.transform.position = Vector2.Lerp (GameManager.Instance.playerController.transform.position, new Vector2 (tutorialHand.transform.position.x, GameManager.Instance.playerController.transform.position.y), 300f * Time.deltaTime);
            }

            if (Input.GetMouseButtonDown (0)) {
                if (GameManager.Instance.gameState == GameState.IDLE) {
                    isFirstPhaseEnd = true;
                    tutorialHand.SetActive (false);
                }
                if (GameManager.Instance.gameState == GameState.PLAYING && !isSecondPhaseEnd) {
                    tutorialHand.SetActive (false);
                    isSecondPhaseEnd = true;
                    // The ball is thrown along the last aim vector only if the second phase
                    // actually began.
                    if (isTutorialSecondPhaseBegin)
                        GameManager.Instance.ballController.ApplyForce (GameManager.Instance.playerController.throwingVector.normalized);
                }
            }

            // Releasing while still IDLE, with the dots shown, starts the second phase unless it
            // has already ended.
            if (Input.GetMouseButtonUp (0) && (GameManager.Instance.gameState == GameState.IDLE) && GameManager.Instance.playerController.isDotsAppeared && !GameManager.Instance.isLevelDesigner && !isSecondPhaseEnd) {
                StartCoroutine (BeginTutorialSecondPhaseMovement ());
            }

        }
    }

    void CalculateDotsAccordingToTutorialHand () {
        if (!isTutorialFirstPhaseBegin) {
            StartCoroutine (BeginTutorialFirstPhaseMovement ());
        }
        CalculateThrowingDots ();
    }

    /// <summary>
    /// The flag is set first so that Update starts this coroutine only once; each pass sweeps for 2
    /// seconds, and the loop ends at the first check after the first phase ends.
    /// </summary>
    IEnumerator BeginTutorialFirstPhaseMovement () {
        isTutorialFirstPhaseBegin = true;
        tutorialHand.SetActive (true);
        while (!isFirstPhaseEnd) {
            tutorialHand.transform.DOMoveX (-2, 1);
            yield return new WaitForSeconds (1f);
            tutorialHand.transform.DOMoveX (2, 1);
            yield return new WaitForSeconds (1f);
        }
    }

    IEnumerator BeginTutorialSecondPhaseMovement () {
        yield return new WaitForSeconds (.3f);
        if (!isSecondPhaseEnd) {
            isTutorialSecondPhaseBegin = true;
            tutorialHand.SetActive (true);
            // The hand is put on the player and moved 2 units lower in z, and the ball is stopped
            // in place before the sweep starts.
            tutorialHand.transform.position = GameManager.Instance.playerController.transform.position - new Vector3 (0, 0, 2f);
            GameManager.Instance.ballController.ballRigidbody.velocity = Vector2.zero;
        }

        while (!isSecondPhaseEnd) {
            tutorialHand.transform.DOMoveX (-2, 1);
            yield return new WaitForSeconds (1f);
            tutorialHand.transform.DOMoveX (2, 1);
            yield return new WaitForSeconds (1f);
        }
    }

    void CalculateThrowingDots () {
        // The aim runs from the ball to the hand and is written into the player's throwingVector,
        // which the second phase later throws along.
        GameManager.Instance.playerController.throwingVector = new Vector2 (tutorialHand.transform.position.x, tutorialHand.transform.position.y) - new Vector2 (GameManager.Instance.ballController.gameObject.transform.position.x, GameManager.Instance.ballController.gameObject.transform.position.y);
        dotFreq = GameManager.Instance.playerController.throwingVector / totalDotCount;
        for (int i = 0; i < totalDotCount; i++) {
            // Splits the aim into 10 equal steps, so dot 0 sits one step from the ball and dot 9
            // lands on the hand; dots needs at least 10 entries.
            GameManager.Instance.playerController.dots[i].transform.position = new Vector2 (GameManager.Instance.ballController.gameObject.transform.position.x, GameManager.Instance.ballController.gameObject.transform.position.y) + (i + 1) * dotFreq;
        }
    }
}
