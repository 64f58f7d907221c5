using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drives one player ball. Several balls can exist at once, and GameManager.Instance.ballController
/// marks the primary one. Any other ball is destroyed when the game finishes or when it leaves the
/// field.
/// </summary>
public class BallController : MonoBehaviour
{
    //#################
    //VARIABLES
    //#################

    //Has the players ball turned slow due to an explosion
    public bool isSlow;

    //Is the mega spin of the ball active now
    public bool isMegaSpin;
    //The multiplier of ball speed
    public float force = 6;
    //The multiplier of spin force which affected by mouse difference
    private float constantSpinforce = -15;
    //The mega spin tresholds for adding mega spin and a chance of extra ball life
    private float megaSpinTreshold = 12.5f;
    //The destructive spin tresholds for adding destructive spin
    private float destructiveSpinTreshold = 6f;
    //The normal spin tresholds for adding normal spin
    private float normalSpinTreshold = 2.5f;

    //The rigidbody of the player ball
    public Rigidbody2D ballRigidbody;
    //The particel system which indicates ball speed
    public ParticleSystem ballShadow;
    //The particel system which indicates affect of spin
    public ParticleSystem ballCurveStars;
    //The sprite renderer of the player ball
    public SpriteRenderer ballRenderer;
    //The glowing shadow effect if the ball only at stick and waits for the players input
    public GameObject ballReadyEffect;
    //Colliding particel effects of ball
    public GameObject[] ballCollideEffect;
    //The half of the ball width in case of touching to the wall and removing
    public float ballRadius;
    private Vector2 spinForce;
    private float forceByTime;


    //The booleans for normal, mega and destructive spins
    public bool isNormalSpin;
    private bool isSpinning;
    public bool isDestructiveSpin;
    public bool isInsideSlowArea;

    //The bools of the infos that appear in the screen for destructive and mega spins
    private bool isDestructiveSpinInfoAppeared;
    private bool isMegaSpinInfoAppeared;

    //The ball velocity at the moment of the last collision
    private Vector2 ballVelocityOnCollision;
    //In order not to take ball spin so long, its power decreases as it collides with objects..After specified hit count, spin effect is stopped
    private int ballCollidedCounter;
    //The time counter which helps the ball speed increase as time passes.
    public float currentTurnTime;

    private bool isFreezingBegin;
    private Vector3 ballSpeedBeforeFreezing;
    private float ballAngulerVelocityBeforeFreeze;
    private float freezeAnimCurrentTime;
    private int randomLifeBonusNum;
    private int finalRandomLifeBonusRate;
    private float freezeAnimTime = 0.5f;

    //Ball speed limits..these variables prevent ball to stay vertically and make ball traffic jam..this is due to the hard collisions of blocks and metallic sections 
    //And other obstacles, the speed limits are different in y and x axis because x axis varies in different phone screen sizes
    [Header("Ball Speed Boundaries")]
    private float maxYBallSpeed = 7f;
    private float maxXBallSpeed = 7f;
    private float minYBallSpeed = 3f;
    private float minXBallSpeed = .2f;
    //###################
    //PUBLIC METHODS
    //###################

    //The min variables must be exist in case of collision with side borders to ball doesnt stay vertically after hitting the border

    // Start is called before the first frame update
    private void Start()
    {
        ballRadius = gameObject.GetComponent<CircleCollider2D>().radius * transform.localScale.x;
        StartCoroutine(CheckIfBallOutOfBounds());
    }

    /// <summary>
    /// Runs once per physics step. Inside FixedUpdate, Time.deltaTime returns the fixed timestep,
    /// so the time accumulation below advances at a steady rate.
    /// </summary>
    private void FixedUpdate()
    {
        // The sideways spin push is reapplied every physics step. It is suppressed while not
        // PLAYING, inside a slow area, slowed, or after the level is finished, so the curve only
        // acts during live play.
        if (isSpinning && GameManager.Instance.gameState == GameState.PLAYING && !isInsideSlowArea && !isSlow && !GameManager.Instance.isCurrentLevelFinished)
        {
            ballRigidbody.AddForce(spinForce);
        }

        if (GameManager.Instance.gameState == GameState.TURN)
        {
            ballReadyEffect.SetActive(true);
        }
        else
        {
            ballReadyEffect.SetActive(false);
        }

        if (GameManager.Instance.isGameFinished)
        {
            // Secondary balls are removed here. The primary ball is kept and only stopped.
            if (GameManager.Instance.ballController != this)
            {
                Destroy(gameObject);
            }
            StopBall();
        }
        // forceByTime rises by 1 for every 15 s of counted time and stops growing once it reaches
        // 3, about 45 s in. Endless levels never accumulate it.
        if (!GameManager.Instance.isEndlessLevel && GameManager.Instance.isCountingTime && forceByTime < 3)
        {
            currentTurnTime += Time.deltaTime;
            forceByTime = currentTurnTime / 15;
        }

        if (isFreezingBegin)
        {
            // freezeAnimCurrentTime goes from 0 to 1 over freezeAnimTime, which is 0.5 s. Lerp
            // clamps at 1, so the ball stays at rest after that until FreezeBall restores its
            // velocity.
            freezeAnimCurrentTime += Time.deltaTime / freezeAnimTime;
            ballRigidbody.velocity = Vector2.Lerp(ballSpeedBeforeFreezing, Vector3.zero, freezeAnimCurrentTime);
            ballRigidbody.angularVelocity = Mathf.Lerp(ballAngulerVelocityBeforeFreeze, 0f, freezeAnimCurrentTime);
        }

    }


    //Apply force on the first throw and detach the ball from stick at the begining of the game
    public void ApplyForce(Vector2 startVector)
    {
        // Detaching from the stick first lets the ball move independently of the paddle's
        // transform.
        gameObject.transform.parent = null;
        ballRigidbody.velocity = startVector * force;
    }

    //Make player hit ball in the direction of a spin
    public void AddSpinForce(Vector2 spinDirection)
    {
        if (GameManager.Instance.bonusManager.isFireBallBonusActive == false)
        {
            isDestructiveSpinInfoAppeared = false;
            isMegaSpinInfoAppeared = false;
            isSpinning = true;
            ballCollidedCounter = 0;

            //If the time is sufficient, increase ball speed as time increases
            if (forceByTime > 1)
            {
                ballRigidbody.AddTorque(spinDirection.x * force * 10 * forceByTime); //Add rotational power to the sides
            }
            else
            {
                ballRigidbody.AddTorque(spinDirection.x * force * 10); //Add rotational power to the sides
            }

            // The negative constant reverses the drag direction. Tiers come from the magnitude,
            // |drag| * 15: a drag of 0.2 gives 3 (normal), 0.5 gives 7.5 (destructive), and 1
            // gives 15 (mega).
            spinForce = spinDirection * constantSpinforce;

            // Thresholds are checked from highest to lowest, so exactly one tier flag ends up
            // true, or none below 2.5.
            if (spinForce.magnitude > megaSpinTreshold)
            {
                SoundManager.Instance.PlaySound(InGameSoundTypes.MEGACURVE);
                // A mega spin gets a 5% base chance and counts deaths. A destructive spin passes 0
                // and 0, so its chance comes only from the level number.
                IncreaseLifeIfProper(5, 1);
                isMegaSpin = true;
                isDestructiveSpin = false;
                isNormalSpin = false;
            }
            else if (spinForce.magnitude > destructiveSpinTreshold)
            {
                SoundManager.Instance.PlaySound(InGameSoundTypes.EXCELLENTCURVE);
                IncreaseLifeIfProper(0, 0);
                isMegaSpin = false;
                isDestructiveSpin = true;
                isNormalSpin = false;
            }

            else if (spinForce.magnitude > normalSpinTreshold)
            {
                isMegaSpin = false;
                isDestructiveSpin = false;
                isNormalSpin = true;
            }
            else
            {
                isMegaSpin = false;
                isDestructiveSpin = false;
                isNormalSpin = false;
            }
            // Particles appear for any tier at normal or above. A spin at or below 2.5 still
            // pushes the ball but shows no effect.
            if (spinForce.magnitude > normalSpinTreshold) { ActivateSpinEffect(); }
        }
    }

    /// <summary>
    /// Extra lives are never granted on free-to-play, endless or bonus levels.
    /// </summary>
    private void IncreaseLifeIfProper(int defaultPercantage, int deathCountPercentageMultiplier)
    {
        if (!GameManager.Instance.isFreeToPlayLevel && !GameManager.Instance.isEndlessLevel && !GameManager.Instance.isBonusLevel)
        {
            //gain extra life if the current life is not full already and with a probability of rate/100
            randomLifeBonusNum = Random.Range(0, 100);
            finalRandomLifeBonusRate = defaultPercantage + GameManager.Instance.currentLevel / 10 + deathCountPercentageMultiplier * (GameManager.Instance.currentLevelDeathCount / 2);
            finalRandomLifeBonusRate = Mathf.Clamp(finalRandomLifeBonusRate, 0, 12);
            // Random.Range(0, 100) returns 0..99, so the chance in percent equals the capped sum.
            // For example, a mega spin on level 25 with 5 deaths gives 5 + 2 + 1 * 2 = 9, which is
            // a 9% chance. A life is only added while below MaxLife.
            if (randomLifeBonusNum < finalRandomLifeBonusRate &&
                GameConstants.Instance.CurrentLife < GameConstants.Instance.MaxLife)
            {
                GameManager.Instance.bonusManager.ActivateLife(null);
            }
        }
    }

    //If the levels are not bonus levels, create destructive spin info text image on the screen when spin occurs
    public void InstantiateDestructiveSpinTouchImage(GameObject collidedGameobject)
    {
        // The flag limits the popup to once per spin. AddSpinForce clears it when a new spin
        // starts.
        if (!isDestructiveSpinInfoAppeared && !GameManager.Instance.isBonusLevel)
        {
            SoundManager.Instance.PlaySound(InGameSoundTypes.BOMBEXPLOSIONSOUND);
            //Instantiate destructive spin touch ui on the screen
            isDestructiveSpinInfoAppeared = true;
            Instantiate(GameManager.Instance.excelentThrowImage, collidedGameobject.transform.position - new Vector3(0, 0, 1), Quaternion.identity);
        }
    }
    //If the levels are not bonus levels, create mega spin info text image on the screen when spin occurs
    public void InstantiateMegaSpinTouchImage()
    {
        if (!isMegaSpinInfoAppeared && !GameManager.Instance.isBonusLevel)
        {
            SoundManager.Instance.PlaySound(InGameSoundTypes.BOMBEXPLOSIONSOUND);
            //Instantiate mega spin touch ui on the screen
            isMegaSpinInfoAppeared = true;
            Instantiate(GameManager.Instance.megaThrowImage, GameManager.Instance.megaThrowImage.transform.position - new Vector3(0, 0, -4), Quaternion.identity);
        }
    }

    //On collision of ball with different elements of playground affect the reulsts of spin and ball speed, prevent perpendicular curing and traffic jams in Y axis
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // This is a snapshot of the velocity at contact. ManipulateBallSpeed reads its clamping
        // decisions from this value and writes the corrected velocity back.
        ballVelocityOnCollision = ballRigidbody.velocity;
        if (isSpinning)
        {
            //Decrease the spin velocity on multiple collisions, because we dont want to curve too long
            ballCollidedCounter++;
            // Spin weakens by 10% per hit and ends on the third hit. For example, 15 becomes 13.5,
            // then 12.15, then the spin stops.
            spinForce *= 0.9f;
            if (ballCollidedCounter >= 3)
            {
                EndSpinning();
            }
        }
        // Paddle hits recompute the bounce from scratch and skip the speed clamping that other
        // surfaces get.
        if (collision.gameObject.tag.Equals("Stick"))
        {
            DeactivateSpinEffect();
            MoveBallAccordingToStickContantPoint(collision);
        }
        else
        {
            if (collision.gameObject.tag.Equals("ScreenBorder"))
            {
                Instantiate(ballCollideEffect[Random.Range(0, ballCollideEffect.Length)], collision.contacts[0].point, Quaternion.identity);
            }
            ManipulateBallSpeed(collision);
        }

    }

    //If the ball goes below the bottom screen border then the game is lost
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Cannonball"))
        {
            Destroy(collision.gameObject);
        }
        if (collision.gameObject.tag.Equals("GameOver"))
        {
            // The respawn position comes from the primary ball, not from this one.
            if (GameManager.Instance.isBonusLevel)
            {
                BallOutOfBordersOnBonusLevel(GameManager.Instance.ballController.transform.position);
            }
            else
            {
                GameOverProcess();
            }
        }
        else if (collision.gameObject == GameManager.Instance.screenBorders.topWall && GameManager.Instance.isBonusLevel)
        {
            BallOutOfBordersOnBonusLevel(GameManager.Instance.ballController.transform.position);
        }
    }

    //Stop spin force when the ball stops hitting the objects
    public void EndSpinning()
    {
        isMegaSpin = false;
        isSpinning = false;
        DeactivateSpinEffect();
    }

    //Stop the player ball, its spin and its rotation
    public void StopBall()
    {
        isMegaSpin = false;
        isSpinning = false;
        DeactivateSpinEffect();
        ballRigidbody.velocity = Vector2.zero;
        ballRigidbody.angularVelocity = 0f;
        transform.localEulerAngles = Vector3.zero;
    }

    //While freezing the ball, slow it down to a stop, then restore its previous velocity
    public IEnumerator FreezeBall()
    {
        // Spin is cleared first so the force in FixedUpdate cannot fight the slowdown.
        EndSpinning();
        freezeAnimCurrentTime = 0;
        isFreezingBegin = true;
        ballSpeedBeforeFreezing = ballRigidbody.velocity;
        ballAngulerVelocityBeforeFreeze = ballRigidbody.angularVelocity;
        // The total wait is 1 s: 0.5 s of slowing down, then 0.5 s held at rest. The rigidbody
        // check covers a ball destroyed during the wait.
        yield return new WaitForSeconds(freezeAnimTime + .5f);
        if (ballRigidbody != null)
        {
            ballRigidbody.velocity = ballSpeedBeforeFreezing;
        }
        isFreezingBegin = false;
        freezeAnimCurrentTime = 0;
    }

    //Show or hide the ball with its effects and enable or disable its collider
    public void DisplayBall(bool isDisplay, bool isColliderActive)
    {
        if (isDisplay)
        {
            ballRenderer.enabled = true;
            ballShadow.gameObject.SetActive(true);
            ballCurveStars.gameObject.SetActive(false);
        }
        else
        {
            ballRenderer.enabled = false;
            ballShadow.gameObject.SetActive(false);
            ballCurveStars.gameObject.SetActive(false);
        }
        if (isColliderActive)
        {
            GetComponent<CircleCollider2D>().enabled = true;
        }
        else
        {
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }


    //Reset ball start velocity, turn time count, current ball position and spin force to zero on player lose
    public IEnumerator ResetBallVariablesOnPlayerLose()
    {
        GameManager.Instance.isCountingTime = false;
        currentTurnTime = 0;
        forceByTime = 0;

        isInsideSlowArea = false;
        isSpinning = false;

        DisplayBall(true, false);
        StopBall();
        // Tweens the ball to rest just above the paddle's top edge, with a 0.2 margin, keeping its
        // current z.
        transform.DOLocalMove(new Vector3(0, (ballRadius / 2) + (GameManager.Instance.playerController.playerStickHeight) / 2 + GameManager.Instance.playerController.transform.position.y + 0.2f, ballRigidbody.gameObject.transform.localPosition.z), 0.5f);
        ballRigidbody.gameObject.transform.localEulerAngles = Vector3.zero;
        EndSpinning();
        yield return new WaitForSeconds(0.5f);
    }

    //###################
    //END OF PUBLIC METHODS
    //###################

    //################
    //PRIVATE METHODS
    //################

    //Destroy the ball and close the screen if it is the only one on the play ground, destroy only the ball if it is not the first/
    //spawned one, destroy the first and assign other ball as the first one
    private void GameOverProcess()
    {
        if (GameManager.Instance.totalBallsOnScreen == 1)
        {
            if (GameManager.Instance.gameState != GameState.FREEZE)
            {
                StartCoroutine(GameManager.Instance.playerController.PlayerLose());
            }
        }
        else
        {
            GameManager.Instance.totalBallsOnScreen--;
            if (gameObject.GetComponent<BallController>() != GameManager.Instance.ballController)
            {
                Destroy(gameObject); //ball is simply destroyed
            }
            else
            {
                // FindGameObjectsWithTag can still return this ball. It is skipped because it
                // equals the current primary.
                foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball"))
                {
                    if (ball.GetComponent<BallController>() != GameManager.Instance.ballController)
                    {
                        GameManager.Instance.ballController = ball.GetComponent<BallController>(); //ball is first ball,assign a new ball here
                        break;
                    }
                }
                Destroy(gameObject); //first ball is destroyed
            }
        }

    }

    //Respawn the ball if it is the only one on the play ground, destroy only the ball if it is not the first/
    //spawned one, destroy the first and assign other ball as the first one
    private void BallOutOfBordersOnBonusLevel(Vector3 currentCollisionPos)
    {
        if (GameManager.Instance.totalBallsOnScreen == 1)
        {
            if (GameManager.Instance.gameState != GameState.FREEZE)
            {
                GameManager.Instance.bonusLevelManager.AnimateSpawningPoint(currentCollisionPos);
                StartCoroutine(GameManager.Instance.bonusLevelManager.SpawnBall(true));
            }
        }
        else
        {
            GameManager.Instance.totalBallsOnScreen--;
            if (gameObject.GetComponent<BallController>() != GameManager.Instance.ballController)
            {
                Destroy(gameObject); //ball is simply destroyed
            }
            else
            {
                foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball"))
                {
                    if (ball.GetComponent<BallController>() != GameManager.Instance.ballController)
                    {
                        GameManager.Instance.ballController = ball.GetComponent<BallController>(); //ball is first ball,assign a new ball here
                        break;
                    }
                }
                Destroy(gameObject); //first ball is destroyed
            }
        }

    }

    //Calculate total velocity and bounce ball according to the approach angle it collides the stick-player
    private void MoveBallAccordingToStickContantPoint(Collision2D collidedGOCollision)
    {
        if ((collidedGOCollision.gameObject.tag.Equals("Stick") && GameManager.Instance.gameState == GameState.PLAYING))
        {
            // The new direction runs from the paddle centre to a point 1 unit above the ball, so
            // hitting off-centre angles the bounce. Speed is force + forceByTime, for example 6 +
            // 2 = 8.
            ballRigidbody.velocity = (force + forceByTime) * (new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 1, 0) - new Vector3(GameManager.Instance.playerController.transform.position.x, GameManager.Instance.playerController.transform.position.y, 0)).normalized;

            if (GameManager.Instance.playerController.mouseDifference != 0)
            {
                if (!GameManager.Instance.playerController.isReverseControl)
                {
                    AddSpinForce(Vector2.right * GameManager.Instance.playerController.mouseDifference);
                }
                else
                {
                    // Reverse control flips the drag sign, which flips the spin direction.
                    AddSpinForce(Vector2.right * -GameManager.Instance.playerController.mouseDifference);
                }
            }
        }
    }

    //If the player clicks on ball which has a velocity lower than 0.2f, start its movement from stick after hitting number brick, weak brick or sticky bonus
    private void OnMouseDown()
    {
        if (GameManager.Instance.gameState == GameState.PLAYING)
        {
            // This only restarts a ball that has almost stopped. A click on a moving ball does
            // nothing.
            if (ballRigidbody.velocity.magnitude < 0.2f)
            {
                ApplyForce(new Vector2(0.5f, 0.5f));
            }
        }
    }

    //Manipulate ball speed according to last calculated ball speed, set max and min speed such a way that the ball doesnt go perpendicular to horizontal axes
    //and doesnt move back and forth because of metallic platforms, number bricks and weak bricks 
    private void ManipulateBallSpeed(Collision2D collidedGOCollision)
    {
        if (GameManager.Instance.gameState == GameState.PLAYING && !isInsideSlowArea)
        {
            if (collidedGOCollision.gameObject == GameManager.Instance.screenBorders.leftWall || collidedGOCollision.gameObject == GameManager.Instance.screenBorders.topWall ||
            collidedGOCollision.gameObject == GameManager.Instance.screenBorders.rightWall)
            {
                SoundManager.Instance.PlaySound(InGameSoundTypes.BALLCOLLIDEWITHWALLS);
            }
            // Enforces a small horizontal speed so the ball cannot bounce straight up and down.
            // The right wall sends it left, and every other surface sends it right.
            if (Mathf.Abs(ballVelocityOnCollision.x) < minXBallSpeed)
            {
                if (collidedGOCollision.gameObject == GameManager.Instance.screenBorders.rightWall)
                {
                    ballRigidbody.velocity = new Vector2(-minXBallSpeed, ballRigidbody.velocity.y);
                }
                else if (collidedGOCollision.gameObject == GameManager.Instance.screenBorders.leftWall)
                {
                    ballRigidbody.velocity = new Vector2(minXBallSpeed, ballRigidbody.velocity.y);
                }
                else
                {
                    ballRigidbody.velocity = new Vector2(minXBallSpeed, ballRigidbody.velocity.y);
                }
            }
            if (ballVelocityOnCollision.x >= maxXBallSpeed)
            {
                ballRigidbody.velocity = new Vector2(maxXBallSpeed, ballRigidbody.velocity.y);
            }
            else if (ballVelocityOnCollision.x < -maxXBallSpeed)
            {
                ballRigidbody.velocity = new Vector2(-maxXBallSpeed, ballRigidbody.velocity.y);
            }
            // The vertical limits grow with forceByTime. At 3, |vy| is kept between 6 and 10. At
            // 0, it is kept between 3 and 7.
            if (ballVelocityOnCollision.y >= maxYBallSpeed + forceByTime)
            {
                ballRigidbody.velocity = new Vector2(ballRigidbody.velocity.x, maxYBallSpeed + forceByTime);

            }
            else if (ballVelocityOnCollision.y < -maxYBallSpeed - forceByTime)
            {
                ballRigidbody.velocity = new Vector2(ballRigidbody.velocity.x, -maxYBallSpeed - forceByTime);
            }
            // Vertical speed of exactly 0 counts as upward.
            if (Mathf.Abs(ballVelocityOnCollision.y) < minYBallSpeed + forceByTime)
            {
                if (ballVelocityOnCollision.y >= 0)
                {
                    ballRigidbody.velocity = new Vector2(ballRigidbody.velocity.x, minYBallSpeed + forceByTime);
                }
                else
                {
                    ballRigidbody.velocity = new Vector2(ballRigidbody.velocity.x, -minYBallSpeed - forceByTime);
                }
            }
        }
    }

    //Manipulates ball velocity, deactivates spin effect, boolean variables that controls the behaviour of ball while its movement isinside slow area 
    public void BallInSlowDownArea()
    {
        isInsideSlowArea = true;
        EndSpinning();
        // Cuts the current speed to a quarter. FixedUpdate and ManipulateBallSpeed skip the ball
        // while isInsideSlowArea is set.
        ballRigidbody.velocity /= 4;
    }

    //Finishes slow down area stage..We set this bool to false in this method instead of setting it true because while the ball is teleporting the slowarea, this methods wont be called
    public void BallOutsideSlowDownArea()
    {
        if (isInsideSlowArea)
        {
            isInsideSlowArea = false;
        }
    }

    //Stop the ball and spin mode of it while its teleporting from a portal
    public void BeginPortalEffect()
    {
        EndSpinning();
        StopBall();
    }

    //Show the ball again and enable its collider after teleporting
    public void EndPortalEffect()
    {
        DisplayBall(true, true);
    }

    //Activate spin particle effects and lengthen the lifetime of the ball shadow
    public void ActivateSpinEffect()
    {

        ParticleSystem.ColorOverLifetimeModule colorOverLifetimeModule = ballShadow.colorOverLifetime;
        ParticleSystem.MainModule mainModuleBall = ballShadow.main;
        ballCurveStars.gameObject.SetActive(true);
        colorOverLifetimeModule.enabled = true;
        mainModuleBall.startLifetime = .4f;
    }

    //Deactivate spin particle effects and shorten the lifetime of the ball shadow
    public void DeactivateSpinEffect()
    {
        ballCurveStars.gameObject.SetActive(false);
        ParticleSystem.ColorOverLifetimeModule colorOverLifetimeModule = ballShadow.colorOverLifetime;
        ParticleSystem.MainModule mainModuleBall = ballShadow.main;
        colorOverLifetimeModule.enabled = false;
        mainModuleBall.startLifetime = .15f;
        isMegaSpin = false;
        isDestructiveSpin = false;
        isNormalSpin = false;
    }

    public void DeactivateFireBallEFfect()
    {
        GameManager.Instance.obstacleManager.SetObstaclesIsTrigger(false);
    }

    /// <summary>
    /// Every 10 s, a ball found outside the screen bounds is treated as lost. Bonus levels are
    /// exempt because they respawn the ball through the top wall trigger.
    /// </summary>
    private IEnumerator CheckIfBallOutOfBounds()
    {
        while (true)
        {
            yield return new WaitForSeconds(10f);
            if (!GameManager.Instance.isBonusLevel)
            {
                if (transform.position.y < GameManager.Instance.screenBottomPoint || transform.position.y > GameManager.Instance.screenTopPoint ||
                transform.position.x < GameManager.Instance.screenLeftPoint || transform.position.x > GameManager.Instance.screenRightPoint)
                {
                    GameOverProcess();
                }
            }
        }
    }
    //##################
    //END OF PRIVATE METHODS
    //##################
}
