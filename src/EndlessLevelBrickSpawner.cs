using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns the starting grid and then a new top row every sliding interval, shortening that interval
/// as play time passes each threshold.
/// </summary>
public class EndlessLevelBrickSpawner : MonoBehaviour
{

    public GameObject[] bricksToSpawn;              // bricks which will be spawned randomly
    /// <summary>
    /// Play-time thresholds checked in order, so they must be ascending; an empty array makes the
    /// step rate infinite and the first index lookup fail.
    /// </summary>
    public float[] bricksFallSpeedChages;           // bricks fall speed will be changed after point of time
    public float slidingSpeed = 5;                  // bricks sliding speed
    /// <summary>
    /// Lower bound on the interval in seconds between steps; a smaller interval means faster
    /// movement.
    /// </summary>
    public float maxSlidingSpeed = 1.25f;           // max speed of bricks sliding

    private int currentBrickFallSpeedIndex;
    private float slidingSpeedChangeRate;           // speed change rate according to time
    private bool isMaxSpeedChangeFreqReached;       // whether brick sliding speed reached its maximum
    private float slideDecreasingTresh = 30;
    private GameObject spawnedBrick;                
    private int totalBrickCount;                    // total brick count
    private int randomBrick;                        // random brick
    private float brickWidth;                       // brick width

    // Use this for initialization
    void Start()
    {
        GameManager.Instance.endlessLevelSlidingTreshold = slidingSpeed;
        // The interval drops by equal steps across all thresholds, e.g. 5 to 1.25 over 3
        // thresholds gives 1.25 per step.
        slidingSpeedChangeRate = (slidingSpeed - maxSlidingSpeed) / bricksFallSpeedChages.Length;

        totalBrickCount = bricksToSpawn.Length; // calculates total brick count
        // The width is taken from the first prefab without parent scale, so all prefabs are
        // assumed to be the same size.
        brickWidth = bricksToSpawn[0].GetComponent<SpriteRenderer>().sprite.bounds.size.x * bricksToSpawn[0].transform.localScale.x;   // calculates brickWidth
        StartCoroutine(BeginSpawningBricks());      // starts spawning bricks
    }

    // Update is called once per frame
    void Update()
    {

        // speeds up brick sliding when the next time threshold is reached
        if (!GameManager.Instance.isGameFinished && GameManager.Instance.isCountingTime && !isMaxSpeedChangeFreqReached && GameManager.Instance.currentLevelEndTime >= bricksFallSpeedChages[currentBrickFallSpeedIndex])
        {

            // At most one threshold is passed per frame, so several thresholds crossed at once are
            // applied over following frames.
            slidingSpeed -= slidingSpeedChangeRate;         // sliding speed decreases
            // this doesnt allow sliding speed level up to limit
            if (slidingSpeed < maxSlidingSpeed)
            {
                slidingSpeed = maxSlidingSpeed;
            }

            GameManager.Instance.endlessLevelSlidingTreshold = slidingSpeed;
            currentBrickFallSpeedIndex++;
            // Stops lookups from indexing past the end of the thresholds.
            if (currentBrickFallSpeedIndex >= bricksFallSpeedChages.Length)
            {
                isMaxSpeedChangeFreqReached = true;
            }
        }
    }

    // this function spawns bricks repetively.
    IEnumerator BeginSpawningBricks()
    {
        // The short delay lets the obstacle manager and slot positions be set up before the first
        // spawn.
        yield return new WaitForSeconds(0.25f);
        // spawns five rows of bricks at the start of level
        for (int i = 0; i < GameManager.Instance.maxObstaclesInRow; i++)
        {
            randomBrick = Random.Range(0, totalBrickCount);     // gets random brick
            // Five rows are laid out from two widths below the slot row to two widths above it,
            // one brick width apart.
            spawnedBrick = Instantiate(bricksToSpawn[randomBrick], GameManager.Instance.slotPositions[i] - new Vector2(0, 2 * brickWidth), Quaternion.identity, GameManager.Instance.obstacleManager.transform);  // instantiate brick
            GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);  // adds brick to list
        }

        for (int i = 0; i < GameManager.Instance.maxObstaclesInRow; i++)
        {
            randomBrick = Random.Range(0, totalBrickCount);     // gets random brick
            spawnedBrick = Instantiate(bricksToSpawn[randomBrick], GameManager.Instance.slotPositions[i] - new Vector2(0, 1 * brickWidth), Quaternion.identity, GameManager.Instance.obstacleManager.transform);  // instantiate brick
            GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);  // adds brick to list
        }

        for (int i = 0; i < GameManager.Instance.maxObstaclesInRow; i++)
        {
            randomBrick = Random.Range(0, totalBrickCount);     // gets random brick
            spawnedBrick = Instantiate(bricksToSpawn[randomBrick], GameManager.Instance.slotPositions[i], Quaternion.identity, GameManager.Instance.obstacleManager.transform);  // instantiate brick
            GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);  // adds brick to list
        }

        for (int i = 0; i < GameManager.Instance.maxObstaclesInRow; i++)
        {
            randomBrick = Random.Range(0, totalBrickCount);     // gets random brick
            spawnedBrick = Instantiate(bricksToSpawn[randomBrick], GameManager.Instance.slotPositions[i] + new Vector2(0, 1 * brickWidth), Quaternion.identity, GameManager.Instance.obstacleManager.transform);  // instantiate brick
            GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);  // adds brick to list
        }

        for (int i = 0; i < GameManager.Instance.maxObstaclesInRow; i++)
        {
            randomBrick = Random.Range(0, totalBrickCount);     // gets random brick
            spawnedBrick = Instantiate(bricksToSpawn[randomBrick], GameManager.Instance.slotPositions[i] + new Vector2(0, 2 * brickWidth), Quaternion.identity, GameManager.Instance.obstacleManager.transform);  // instantiate brick
            GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);  // adds brick to list
        }

        // spawns bricks repetively
        while (true)
        {

            // It waits the same interval as each brick's slide, so a new row appears as the others
            // step down one width.
            yield return new WaitForSeconds(GameManager.Instance.endlessLevelSlidingTreshold);   // waits till bricks goes down
            if(GameManager.Instance.gameState == GameState.PLAYING)
            {
                // spawns a new row of bricks at the top
                for (int i = 0; i < GameManager.Instance.maxObstaclesInRow; i++)
                {
                    randomBrick = Random.Range(0, totalBrickCount);     // gets random brick
                    // New rows use the top starting height, which the previous top row has just
                    // left.
                    spawnedBrick = Instantiate(bricksToSpawn[randomBrick], GameManager.Instance.slotPositions[i] + new Vector2(0, 2 * brickWidth), Quaternion.identity, GameManager.Instance.obstacleManager.transform);  // instantiate brick
                    GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);  // adds brick to list
                }
            }
        }

    }
}
