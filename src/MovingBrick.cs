/*
 * Moves a group of child bricks back and forth sideways between the nearest obstacles on each
 * side. Start measures the screen and the first child, and CalculateMoveLimtis sorts the children
 * by x and box-casts outward to find the two stopping points. FixedUpdate then moves the parent
 * toward the current destination, and ChangeDirection turns it around on arrival.
 * CalculateMoveLimtis is public and rebuilds everything from the children present at the time of
 * the call.
 */
using UnityEngine;

public class MovingBrick : MonoBehaviour
{
    public GameObject[] bricks;
    public float animTime = 1f;
    /// <summary>
    /// Direction of the current leg. Its inspector value picks the first destination and which side
    /// the first leg's cast checks, and ChangeDirection flips it at every arrival.
    /// </summary>
    public bool isGoinfLeft = true;

    private int totalBrickCount;
    /// <summary>
    /// These are x positions for the parent, not for any brick. At leftLimit the leftmost brick's
    /// edge meets the left obstacle, and rightLimit works the same way on the right. If a cast hits
    /// nothing, the limit keeps its previous value, which is zero before any hit.
    /// </summary>
    private float leftLimit, rightLimit;
    private float brickWidth, brickHeight;
    private float movingtimer;
    private Vector3 currentDestination;
    private Vector3 currentPosition;
    private RaycastHit2D limitRaycast;
    private float screenHeight, screenWidth;
    private float legDuration;
    private bool isMovingBegin;
    private bool isFirstTime = true;

    void Start ()
    {
        // An orthographic size of 5 with aspect 0.5625 gives a height of 10 and a width of 5.625
        // world units.
        screenHeight = 2.0f * Camera.main.orthographicSize;
        screenWidth = screenHeight * Camera.main.aspect;
        // Size has to come first because the box casts in CalculateMoveLimtis use brickWidth and
        // brickHeight.
        CalculateBricksSize();
        CalculateMoveLimtis();
        if(isGoinfLeft)
        {
            currentDestination = new Vector3(leftLimit, gameObject.transform.position.y, gameObject.transform.position.z);
        }
        else
        {
            currentDestination = new Vector3(rightLimit, gameObject.transform.position.y, gameObject.transform.position.z);
        }
        currentPosition = gameObject.transform.position;
    }

    void FixedUpdate()
    {
        if (isMovingBegin)
        {
            // Lerp clamps its factor at 1, so once movingtimer reaches 1 the position equals the
            // destination and the next step starts a new leg.
            if (gameObject.transform.position == currentDestination)
            {
                ChangeDirection();
            }
            // movingtimer runs from 0 to 1 over legDuration seconds. After the first leg,
            // every leg lasts animTime.
            movingtimer += Time.deltaTime / legDuration;

            gameObject.transform.position = Vector3.Lerp(currentPosition, currentDestination, movingtimer);
        }
    }

    void ChangeDirection()
    {
        legDuration = animTime;
        movingtimer = 0f;
        // The new leg starts from wherever the parent stands now, and y and z stay unchanged.
        currentPosition = gameObject.transform.position;
        if (isGoinfLeft)
        {
            isGoinfLeft = false;
            currentDestination = new Vector3(rightLimit, gameObject.transform.position.y, gameObject.transform.position.z);
        }
        else
        {
            isGoinfLeft = true;
            currentDestination = new Vector3(leftLimit, gameObject.transform.position.y, gameObject.transform.position.z);
        }
    }

    void CalculateBricksSize()
    {
        // This is measured on the first child only, so every brick is treated as that size and at
        // least one child must exist.
        brickWidth = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.size.x * transform.GetChild(0).transform.localScale.x;
        brickHeight = transform.GetChild(0).GetComponent<BoxCollider2D>().bounds.size.y * transform.GetChild(0).transform.localScale.y;
    }

    public void CalculateMoveLimtis()
    {
        bricks = new GameObject[transform.childCount];
        totalBrickCount = bricks.Length;
        if (totalBrickCount > 0)
        {
            for (int i = 0; i < totalBrickCount; i++)
            {
                bricks[i] = transform.GetChild(i).gameObject;
            }
            // After sorting, index 0 is the leftmost brick and the last index is the rightmost.
            // The two casts below start from these bricks.
            System.Array.Sort(bricks, (x, y) => x.transform.position.x.CompareTo(y.transform.position.x));

            limitRaycast = Physics2D.BoxCast(bricks[0].transform.position, new Vector2(brickWidth, brickHeight), 0, new Vector2(-1, 0));

            if(limitRaycast.collider != null)
            {
                // Example: a hit at x -4, parent at 0, leftmost brick at -1 and width 1 give -4 +
                // 1 + 0.5 = -2.5. At that point the brick's left edge rests on -4.
                leftLimit = limitRaycast.point.x + (this.transform.position.x - bricks[0].transform.position.x) +  brickWidth / 2;
            }

            limitRaycast = Physics2D.BoxCast(bricks[totalBrickCount - 1].transform.position, new Vector2(brickWidth, brickHeight), 0, new Vector2(1, 0));

            if (limitRaycast.collider != null)
            {
                // Mirror case: a hit at 4, rightmost brick at 1, parent at 0 and width 1 give 4 -
                // 1 - 0.5 = 2.5.
                rightLimit = limitRaycast.point.x  - (bricks[totalBrickCount - 1].transform.position.x - this.transform.position.x) - brickWidth / 2;
            }

            // Only the first call sizes the first leg and starts movement. Later calls only move
            // the limits.
            if (isFirstTime)
            {
                CalculateFirstLegDuration();
            }
        }
    }

    private void CalculateFirstLegDuration()
    {
        isFirstTime = false;
        if (isGoinfLeft)
        {

            limitRaycast = Physics2D.BoxCast(bricks[0].transform.position, new Vector2(brickWidth, brickHeight), 0, new Vector2(-1, 0));

            if (limitRaycast.collider != null)
            {
                // The gap from the brick's edge to the hit is scaled so that a full screen width
                // would take animTime. For example, a 2.5-unit gap with animTime 1 on a
                // 5-unit-wide screen lasts 0.5 seconds.
                legDuration = ((bricks[0].transform.position.x - limitRaycast.point.x - brickWidth / 2) * animTime) / screenWidth;
            }
        }
        else
        {
            limitRaycast = Physics2D.BoxCast(bricks[totalBrickCount - 1].transform.position, new Vector2(brickWidth, brickHeight), 0, new Vector2(1, 0));

            if (limitRaycast.collider != null)
            {
                legDuration = ((limitRaycast.point.x - bricks[totalBrickCount - 1].transform.position.x - brickWidth / 2) * animTime)  / screenWidth;
            }
        }
        // Movement starts only after the first-leg duration exists; otherwise FixedUpdate would
        // divide by a zero legDuration.
        isMovingBegin = true;
    }
}
