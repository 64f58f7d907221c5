using System.Collections;
using DG.Tweening;
using UnityEngine;

public class BonusLevelManager : MonoBehaviour
{
    public GameObject[] brickList;

    public ParticleSystem spawningPoint;
    public int currentScoreOfBonusLevel;
    public int currentMultiplier = 1;

    private float randomXPos;
    private float randomYPos;
    private int randomBrick;
    private float currentBrickWidth;
    private float currentBrickHeight;
    private GameObject createdBrick;

    private Vector3 throwVector;
    
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //First functions processed at the beginning of the bonus level
    public void FirstProcess()
    {
        // Making the top wall a trigger lets the ball fly out the top. BallController then
        // respawns it instead of bouncing it back.
        GameManager.Instance.screenBorders.topWall.GetComponent<BoxCollider2D>().isTrigger = true;
        // Starts the time counter that raises ball speed over the level.
        GameManager.Instance.isCountingTime = true;
        SpawnBrick();
    }

    //Spawn ball at the begining of level, spawn at the center and throw it from behind the center towards to the actual player 
    public IEnumerator SpawnBall(bool isBallOutOfBorders)
    {
        if (!GameManager.Instance.isGameFinished)
        {
            currentMultiplier = 1;
            GameManager.Instance.ballController.currentTurnTime = 0;
            GameManager.Instance.ballController.StopBall();
            GameManager.Instance.ballController.transform.position = new Vector3(0, 10, GameManager.Instance.ballController.transform.position.z);
            GameManager.Instance.ballController.DisplayBall(true, false);
            yield return new WaitForSeconds(1f);
            // Rechecked after the wait, because the game may have ended during the second.
            if (!GameManager.Instance.isGameFinished)
            {
                GameManager.Instance.ballController.transform.position = new Vector3(0, 0, GameManager.Instance.ballController.transform.position.z);
                AnimateSpawningPoint(GameManager.Instance.ballController.transform.position);
                GameManager.Instance.ballController.StopBall();
                GameManager.Instance.ballController.DisplayBall(true, true);
                
                // The aim points from the origin toward the paddle's height. Dividing the unit
                // vector by 1.75 and then multiplying by force (6 by default) gives a launch speed
                // of about 3.43.
                throwVector = new Vector3(0, GameManager.Instance.playerController.transform.position.y, GameManager.Instance.ballController.transform.position.z) - GameManager.Instance.ballController.transform.position;
                GameManager.Instance.ballController.ApplyForce((new Vector3(throwVector.x * -1, throwVector.y, throwVector.z).normalized) / 1.75f);
            }
        }
    }
    //Move the spawning point effect to the given position and play it
    public void AnimateSpawningPoint(Vector3 pos)
    {
        spawningPoint.transform.position = pos;
        spawningPoint.Play();
    }

    //Spawn the ball and throw the first brick onto the playground
    private void SpawnBrick()
    {
        StartCoroutine(SpawnBall(false));
        ThrowBrick();


    }
    //Randomly choose brick number and position it on the playground, also assign it in the parents of obstacle manager
    //Then animate the movement of that brick from right to left
    public void ThrowBrick()
    {
        // Each brick sits at least its own width from each usable side, and between y = 1 and its
        // own height below the usable top.
        randomBrick = Random.Range(0, brickList.Length);

        currentBrickWidth = brickList[randomBrick].GetComponent<BoxCollider2D>().size.x * brickList[randomBrick].transform.localScale.x;
        currentBrickHeight = brickList[randomBrick].GetComponent<BoxCollider2D>().size.y * brickList[randomBrick].transform.localScale.y;

        randomXPos = Random.Range(GameManager.Instance.screenBorders.usableXLeft + currentBrickWidth, GameManager.Instance.screenBorders.usableXRight - currentBrickWidth);
        randomYPos = Random.Range(1, GameManager.Instance.screenBorders.usableYTop - currentBrickHeight);

        createdBrick = Instantiate(brickList[randomBrick], new Vector3(randomXPos, randomYPos, brickList[randomBrick].transform.position.z), Quaternion.identity);
        // Parenting to the obstacle manager and adding the brick to its list lets it be handled
        // like the other bricks.
        createdBrick.transform.SetParent(GameManager.Instance.obstacleManager.transform);
        GameManager.Instance.obstacleManager.bricks.Add(createdBrick);

        // The brick starts shifted left by twice screenRightPoint and tweens back to its chosen
        // spot in 0.5 s, so it slides in from the left.
        createdBrick.transform.localPosition -= new Vector3(GameManager.Instance.screenRightPoint * 2, 0, 0);
        createdBrick.transform.DOLocalMove(createdBrick.transform.localPosition + new Vector3(GameManager.Instance.screenRightPoint * 2, 0, 0), 0.5f);

    }

}
