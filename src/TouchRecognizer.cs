/*
 * Follows a single press and classifies it on release by comparing its end and start positions.
 * Horizontal movement beyond a third of the screen width counts as a right or left swipe.
 * Otherwise, vertical movement beyond a quarter of the height counts as up or down. A coroutine
 * measures pointer movement every 0.05 s, and while the button is held with non-zero movement,
 * positions are collected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TouchRecognizer : MonoBehaviour
{
    private Vector3 touchStartingPos, touchEndingPos, currTouchPos, prevTouchPos, touchDifference;
    private List<Vector3> currentTouchs;
    private List<SwipeSides> currentVerticalTouchSwipeList, currentHorizontalTouchSwipeList;

    /// <summary>
    /// Thresholds use the screen size when the component is created: a 1080-pixel width gives 360.
    /// </summary>
    private float horizontalMoveRegognitionTreshold = Screen.width / 3f;
    private float verticalMoveRegognitionTreshold = Screen.height / 4f;

    private enum SwipeSides
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    void Start()
    {
        currentVerticalTouchSwipeList = new List<SwipeSides>();
        currentHorizontalTouchSwipeList = new List<SwipeSides>();
        currentTouchs = new List<Vector3>();
        StartCoroutine(CheckTouchDifference());
    }

    void Update()
    {
        currTouchPos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            currentVerticalTouchSwipeList.Clear();
            currentHorizontalTouchSwipeList.Clear();
            currentTouchs.Clear();

            prevTouchPos = currTouchPos;
            touchStartingPos = currTouchPos;
        }

        if(Input.GetMouseButton(0) && touchDifference.magnitude != 0)
        {
            currentTouchs.Add(currTouchPos);
        }

        if (Input.GetMouseButtonUp(0))
        {
            touchEndingPos = currTouchPos;
            ProcessTouchs();
        }
    }

    /// <summary>
    /// Horizontal is tested first, so a drag of (+400, +600) on a 1080×1920 screen counts as right,
    /// not up. Horizontal swipes and short presses call RandomMove, while up and down only log.
    /// </summary>
    private void ProcessTouchs()
    {
        if (touchEndingPos.x - touchStartingPos.x > horizontalMoveRegognitionTreshold)
        {
            RandomMove();
            Debug.Log("Right Swipe");
        }
        else if (touchEndingPos.x - touchStartingPos.x < -horizontalMoveRegognitionTreshold)
        {
            RandomMove();
            Debug.Log("Left Swipe");
        }
        else if (touchEndingPos.y - touchStartingPos.y > verticalMoveRegognitionTreshold)
        {
            Debug.Log("Up Swipe");
        }
        else if (touchEndingPos.y - touchStartingPos.y < -verticalMoveRegognitionTreshold)
        {
            Debug.Log("Down Swipe");
        }
        else
        {
            RandomMove();
        }
    }

    private void RandomMove()
    {
        // The integer overload excludes its upper bound, so only 0 or 1 can be drawn.
        switch (Random.Range(0, 2))
        {
            case 0:
                break;
            case 1:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// touchDifference spans the 0.05 s interval, not one frame. The loop runs for the component's
    /// lifetime.
    /// </summary>
    private IEnumerator CheckTouchDifference()
    {
        while (true)
        {
            touchDifference = currTouchPos - prevTouchPos;
            prevTouchPos = currTouchPos;
            yield return new WaitForSeconds(0.05f);
        }
    }
}
