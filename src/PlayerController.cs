/*
 * Drives the player's stick and the ball launch. Update reads the pointer every frame. In the
 * START and IDLE states the player aims with a row of ten dots and StartGame throws the ball. In
 * PLAYING the stick slides toward the finger, held inside the limits from FindPlayerBounds and
 * tilted by the per-frame pointer delta that CheckMouseDifference measures. Hazard triggers start
 * a PlayerCursed coroutine that lowers stickSpeed for a while, and bonus pickups go to the bonus
 * manager. PlayerLose and GameCompleted end a turn or a level by moving the shared GameManager
 * state to FREEZE, then on to START, PURCHASELIFE or the win panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ARMDL.Game;
public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Gravity mode for the current turn; SetPlayerPositionsToDefault sets it back to NONE.
    /// </summary>
    public GravityType currentGravity = GravityType.NONE;
    public ParticleSystem ballCollisionEffect;
    public GameObject playerSlowedEffect, playertinyStickEffect, playerMaxiStickEffect, playerFireAmmoEffect;
    public ParticleSystem playerStunnedEffect;
    public ShieldCircle shieldCircle;
    /// <summary>
    /// Lerp rate for stick movement in Update. At 300 the per-frame factor is above 1 and gets
    /// clamped, so the stick lands on the finger at once. PlayerCursed lowers this value for a
    /// while to make the stick lag.
    /// </summary>
    private float stickSpeed = 300f;
    /// <summary>
    /// Update ignores all input while this is false. Start sets it directly for bonus levels, and
    /// BeginStartingAnimProgress sets it when its animation finishes.
    /// </summary>
    public bool isStartingAnimEnd = false;
    [Header("Setting Tiny Bar")]
    public SpriteRenderer stickImage;
	public BoxCollider2D stickCollider;
    public GameObject brickDestroyer;
    private GameObject createdBrickDestroyer;
    public ParticleSystem ballFellDownEffect;
    /// <summary>
    /// Number of aiming dots; CreateDots, MoveDots and CalculateThrowingDots all loop over exactly
    /// this many entries of dots.
    /// </summary>
    private int totalDotCount = 10;
    /// <summary>
    /// Horizontal world-space pointer movement over one frame, written by CheckMouseDifference and
    /// used to tilt the stick.
    /// </summary>
    public float mouseDifference;
	public GameObject dot;
    [Header("Stick Dimensions")]
    public float playerStickHeight;
    public float playerStickWidth;
    /// <summary>
    /// Position the stick tweens back to in SetPlayerPositionsToDefault; PlayerLose replaces its y
    /// with the stick's current y.
    /// </summary>
    public Vector3 playerStartingPos;
    public bool isReverseControl, isScreenRotated;
    private Vector2 mousePosition;
    private float previosMousePos, currentMousePos;
    private BonusTypes currentBonus;
    /// <summary>
    /// Vector from the ball toward the aim point, rebuilt each held frame in CalculateThrowingDots;
    /// on release it is normalized and passed to StartGame.
    /// </summary>
    public Vector2 throwingVector;
    public List<GameObject> dots;
	private GameObject createdDot;
	private Vector2 dotFreq;
    /// <summary>
    /// True while the aiming dots are on screen; a release only launches the ball when this is set.
    /// </summary>
    public bool isDotsAppeared = false;
    /// <summary>
    /// Horizontal limits for the stick's centre, computed in FindPlayerBounds so the stick's edges
    /// stay inside the usable screen area.
    /// </summary>
    private float playerMaxXPos, playerMinXPos;
    private void Awake(){
        // Runs in Awake, so GameManager parameters are initialised before this object's Start
        // calls ResetGameParameters.
        GameManager.Instance.InitParameters();
	}
	// Use this for initialization
	void Start()
    {
        // Bounds come first because they depend on the stick sprite and the scales.
        // playerStartingPos is taken from the current position as the reset target.
        FindPlayerBounds();
		playerStartingPos = transform.position;
		GameManager.Instance.ResetGameParameters();
        dots = new List<GameObject>();
        // The dots are created once here and reused for every aim, so MoveDots and
        // CalculateThrowingDots rely on this having run.
        CreateDots();
        // Non-bonus levels numbered above 10 or below 1 play the entry animation, and bonus levels
        // skip it. Non-bonus levels 1 to 10 do neither, so Start leaves isStartingAnimEnd false
        // for them.
        if ((GameManager.Instance.isBonusLevel == false && ((GameManager.Instance.currentLevel > 10) || (GameManager.Instance.currentLevel < 1))))
        {
            StartCoroutine(BeginStartingAnimProgress());
        }
        else if(GameManager.Instance.isBonusLevel == true)
        {
            isStartingAnimEnd = true;
        }
        
        // Both coroutines run on this component and stop when GameCompleted deactivates the
        // GameObject.
        StartCoroutine(ReleaseBrickDestroyer());
        StartCoroutine(CheckMouseDifference());
    }
    /// <summary>
    /// Applies one curse: a slowed or stunned effect is shown, stickSpeed is lowered, and after a
    /// fixed wait the speed goes back to 300. For example, Lava sets a factor of 3 × deltaTime,
    /// about 0.05 at 60 fps, so the stick covers roughly 5% of the remaining gap each frame for 1
    /// second. CannonBall and Rock set speed 0, which freezes the stick for 0.25 s or 0.2 s.
    /// </summary>
    private IEnumerator PlayerCursed(PlayerCurseType currentCurse)
    {
        switch (currentCurse)
        {
            case PlayerCurseType.CannonBall:
                playerStunnedEffect.Play();
                stickSpeed = 0f;
                yield return new WaitForSeconds(0.25f);
                stickSpeed = 300f;
                break;
            case PlayerCurseType.FireBall:
                playerSlowedEffect.gameObject.SetActive(true);
                stickSpeed = 1f;
                yield return new WaitForSeconds(1.5f);
                stickSpeed = 300f;
                playerSlowedEffect.gameObject.SetActive(false);
                break;
            case PlayerCurseType.IceBall:
                playerSlowedEffect.gameObject.SetActive(true);
                stickSpeed = 1f;
                yield return new WaitForSeconds(2f);
                stickSpeed = 300f;
                playerSlowedEffect.gameObject.SetActive(false);
                break;
            case PlayerCurseType.FireCircle:
                playerSlowedEffect.gameObject.SetActive(true);
                stickSpeed = 5f;
                yield return new WaitForSeconds(1.5f);
                stickSpeed = 300f;
                playerSlowedEffect.gameObject.SetActive(false);
                break;
            case PlayerCurseType.Lava:
                playerSlowedEffect.gameObject.SetActive(true);
                stickSpeed = 3f;
                yield return new WaitForSeconds(1f);
                stickSpeed = 300f;
                playerSlowedEffect.gameObject.SetActive(false);
                break;
            case PlayerCurseType.Rock:
                playerStunnedEffect.Play();
                stickSpeed = 0f;
                yield return new WaitForSeconds(0.2f);
                stickSpeed = 300f;
                break;
        }
    }


	// Update is called once per frame
	private IEnumerator playerCursedCoroutine;
    private bool isFirstTouchFromTop, isTouchBegin;
	/// <summary>
	/// Handles input only when the game is not frozen and the entry animation has ended. Press,
	/// hold and release are handled in order, and a press and its first hold can fall in the same
	/// frame.
	/// </summary>
	void Update () {
		if (GameManager.Instance.gameState != GameState.FREEZE && isStartingAnimEnd)
        {
            // Assigning to a Vector2 drops the z of the world point; only x and y are used below.
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A press in START that is not on UI moves the game to IDLE, which is the aiming
            // phase, as long as the button stays held.
            if (Input.GetMouseButtonDown(0) && GameManager.Instance.gameState == GameState.START && CheckIsTouchOverUI() == false)
            {
                if(mousePosition.y < GameManager.Instance.ballController.transform.position.y)
                {
                    isFirstTouchFromTop = false;
                }
                else
                {
                    isFirstTouchFromTop = true;
                }
                GameManager.Instance.gameState = GameState.IDLE;
                GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.PLAYING);
            }
            if (Input.GetMouseButton(0) && CheckIsTouchOverUI() == false)
            {
                if (GameManager.Instance.gameState == GameState.PLAYING)
                {
                    
                 
                    // The stick only steers while the pointer lies between -screenWidth/2 and
                    // +screenWidth/2. Outside that range the stick stays where it is and its tilt
                    // is cleared.
                    if (mousePosition.x < GameManager.Instance.screenWidth / 2 && mousePosition.x > -(GameManager.Instance.screenWidth / 2))
                    {
                        // Clamping to the bounds keeps the stick's edges on screen. For example,
                        // with playerMaxXPos 2.4 a finger at x = 3 is treated as 2.4.
                        if (mousePosition.x > playerMaxXPos)
                        {
                            mousePosition.x = playerMaxXPos;
                        }
                        if (mousePosition.x < playerMinXPos)
                        {
                            mousePosition.x = playerMinXPos;
                        }

                        // With reverse control the target is mirrored around x = 0, so moving the
                        // finger right sends the stick left. Writing a Vector2 into the position
                        // sets z to 0.
                        if (isReverseControl == false)
                            transform.position = Vector2.Lerp(transform.position,new Vector2(mousePosition.x, transform.position.y), stickSpeed * Time.deltaTime);
                        else
                            transform.position = Vector2.Lerp(transform.position,new Vector2(-mousePosition.x, transform.position.y),stickSpeed * Time.deltaTime);
                          
                        // The tilt is proportional to the pointer speed. For example, a 0.2 unit
                        // move to the right in one frame gives a z rotation of -3 degrees.
                        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, mouseDifference * -15f);
                    }
                    else
                    {
                        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
                    }
                }
                else if (GameManager.Instance.gameState == GameState.IDLE)
                {
                    // While aiming, the dots are recomputed every frame from the current finger
                    // position.
                    GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.PLAYING);
                    CheckAndCalculateDotsAccordingToTouchPosition();
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                // A release only launches when dots are showing and the scene is not in
                // level-designer mode. Otherwise IDLE continues and the next press-and-hold
                // resumes aiming.
                if (GameManager.Instance.gameState == GameState.IDLE && isDotsAppeared == true && GameManager.Instance.isLevelDesigner == false)
                {
                    MoveDots();
                    isTouchBegin = false;
                    // Normalizing makes the launch depend only on direction, not on how far the
                    // finger was dragged.
                    StartGame(throwingVector.normalized);
                }
                // Clears the drag tilt once the finger lifts during play.
                if(GameManager.Instance.gameState == GameState.PLAYING)
                {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
                }
                
        		
            }
		}
		
	}
	/// <summary>
	/// Hazard kinds that PlayerCursed reacts to.
	/// </summary>
	private enum PlayerCurseType{CannonBall,FireBall,IceBall,FireCircle,Lava,Rock}
	
	///Player losing the game gets called
	public IEnumerator PlayerLose()
	{

	    // Ends a turn after the ball is lost. The y of playerStartingPos is set to the stick's
	    // current height, so a later reset tween moves the stick only sideways.
	    GameManager.Instance.currentLevelDeathCount++;
		playerStartingPos = new Vector3(playerStartingPos.x, transform.position.y, playerStartingPos.z);
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
		GameManager.Instance.isCountingTime = false;
        GameManager.Instance.ballController.StopBall();
        Instantiate(ballFellDownEffect, GameManager.Instance.ballController.gameObject.transform.position - new Vector3(0f, 0f, 1f), Quaternion.identity);
        // A life is spent only on ordinary levels, and only when neither permanent nor temporary
        // unlimited lives are active.
        if(GameManager.Instance.isFreeToPlayLevel == false && GameManager.Instance.isEndlessLevel == false && GameConstants.Instance.isUnlimitedLivesPurchased == false && GameConstants.Instance.CheckIfTemporaryUnlimitedLivesPuchased() == false)
        {
	        GameConstants.Instance.CurrentLife--;
	        GameConstants.Instance.CheckRemainingLife();

	    }

        // The turnover sound plays when play can go on; otherwise the game-over sound replaces the
        // in-game music.
        if (GameConstants.Instance.CurrentLife > 0 || GameManager.Instance.isFreeToPlayLevel == true || GameManager.Instance.isEndlessLevel == true)
        {
            SoundManager.Instance.PlaySound(SoundTypes.TURNOVER);
        }
        else
        {
            SoundManager.Instance.StopSound(BgSoundTypes.INGAMEBGMUSIC);
            SoundManager.Instance.PlaySound(SoundTypes.GAMEOVER);
        }
        // FREEZE blocks input in Update while the fall effect plays.
        GameManager.Instance.gameState = GameState.FREEZE;
		// Waits half of the effect's configured duration before the next turn is set up.
		yield return new WaitForSeconds((ballFellDownEffect.main.duration) / 2);
        
		// If the level finished during the wait, the panel and state changes are skipped so the
		// win flow keeps control.
		if (GameManager.Instance.isGameFinished == false) {
            // The life check is repeated after the wait, and the same three conditions decide
            // between another turn and the purchase-life panel.
            if (GameConstants.Instance.CurrentLife > 0 || GameManager.Instance.isFreeToPlayLevel == true || GameManager.Instance.isEndlessLevel == true)
            {
                GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
                GameManager.Instance.gameState = GameState.START;
            }
            else
            {
                GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.PURCHASELIFE);
                GameManager.Instance.gameState = GameState.FREEZE;
            }
            
	        GameManager.Instance.ResetGameParameters();
    	}
	}
    
	/// <summary>
	/// Starting the game after calls throwing ball
	/// </summary>
	public void StartGame(Vector2 StarVector)
	{
	    // Starts the level timer, shows the ball, switches to PLAYING and pushes the ball along
	    // the given direction.
	    GameManager.Instance.isCountingTime = true;
		GameManager.Instance.ballController.DisplayBall(true, true);
		GameManager.Instance.gameState = GameState.PLAYING;
		GameManager.Instance.ballController.ApplyForce(StarVector);
	}
	
    /// <summary>
    /// On the level is ended
    /// </summary>
	public IEnumerator GameCompleted(){
		// Runs at most once per level because isGameFinished is set straight away. That same flag
		// also stops ReleaseBrickDestroyer's loop and PlayerLose's follow-up.
		if (GameManager.Instance.isGameFinished == false) {
            
			GameManager.Instance.isGameFinished = true;
			GameManager.Instance.isCountingTime = false;
        	// Resets the time scale to 1 so the waits and end animations below run at normal
        	// speed.
        	Time.timeScale = 1f;
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
            SetEndGameAnimPositions();
            if (GameManager.Instance.isEndlessLevel == false)
            {
                GameManager.Instance.isCurrentLevelFinished = true;
            }
            SoundManager.Instance.StopSound(BgSoundTypes.INGAMEBGMUSIC);
            SoundManager.Instance.PlaySound(BgSoundTypes.MENUBGMUSIC);

            // Disabling the ball's collider stops it from touching anything during the end
            // sequence.
            GameManager.Instance.ballController.GetComponent<CircleCollider2D>().enabled = false;
			CalculateAndPostScoreAndSetPleyerPrefs();
        	GameManager.Instance.gameState = GameState.FREEZE;
			GameManager.Instance.bonusManager.DeactivateBonusEffectsOnPLayerLose();
			GameManager.Instance.ballController.StopBall();

            // Every 15th level, for example 15 or 30, gets one extra second before the zoom
            // starts.
            if (GameManager.Instance.currentLevel % 15 == 0 && GameManager.Instance.currentLevel > 0)
            {
                yield return new WaitForSeconds(1f);
            }
            GameManager.Instance.ballController.gameObject.GetComponent<ZoomArmadilloToCamera>().StartZoom();
			// Waits one frame after the zoom starts before the win panel is shown.
			yield return new WaitForEndOfFrame();
			GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.WINPANEL);
            // Deactivating this GameObject stops all coroutines running on this component,
            // including the brick destroyer and mouse tracking loops.
            this.gameObject.SetActive(false);
		}

	}

    /// <summary>
    /// Tracking the horizontal mouse movement between frames
    /// </summary>
    /// <returns>The mouse difference.</returns>
	IEnumerator CheckMouseDifference()
    {
    	// Runs for the life of the component. It reads the x written by Update before the frame
    	// ends and keeps it as the previous value after the frame. So mouseDifference is the
    	// change since the last frame, and it is 0 whenever Update left mousePosition unchanged.
    	while(true)
    	{
    		currentMousePos = mousePosition.x;
			mouseDifference = (currentMousePos - previosMousePos);
    		yield return new WaitForEndOfFrame();
    		previosMousePos = currentMousePos;
    	}
    }

    /// <summary>
    /// Moving dots out of the screeno
    /// </summary>
	void MoveDots()
	{
        // Parks the dots far off screen at (1000, 1000, 1000) instead of disabling them, so
        // CalculateThrowingDots only has to move them back.
        isDotsAppeared = false;
		for(int a=0; a<totalDotCount; a++)
		{
			dots[a].transform.position = new Vector3(1000f, 1000f, 1000f);
		}
	}

    /// <summary>
    /// Creating the dots that is placed under the ball
    /// </summary>
    void CreateDots()
	{
		// Instantiates totalDotCount dots at the parked off-screen position and keeps them in dots
		// for reuse.
		for(int a=0; a<totalDotCount; a++)
		{
			createdDot = Instantiate(dot, new Vector3(1000f, 1000f, 1000f), Quaternion.identity);
			dots.Add(createdDot);
		}
	}

    /// <summary>
    /// Checks if it drags down
    /// </summary>
	void CheckAndCalculateDotsAccordingToTouchPosition()
    {
    	// The side is worked out again every held frame, so a finger crossing the ball's height
    	// switches between direct and pull-back aiming.
    	if(mousePosition.y >= GameManager.Instance.ballController.transform.position.y)
    	{
    		isFirstTouchFromTop = true;
    	}
    	else
    	{
    		isFirstTouchFromTop = false;
    	}
    	CalculateThrowingDots();

    }

    /// <summary>
    /// Finding the throwing vector
    /// </summary>
    void CalculateThrowingDots()
    {
    	// Above the ball, the dots run from the ball to the finger in ten equal steps, and the
    	// last dot sits on the finger.
    	if(isFirstTouchFromTop)
    	{
            isDotsAppeared = true;
            throwingVector = mousePosition - new Vector2(GameManager.Instance.ballController.gameObject.transform.position.x, GameManager.Instance.ballController.gameObject.transform.position.y);
			dotFreq = throwingVector / totalDotCount;
			for(int d=0; d<totalDotCount; d++)
			{
				dots[d].transform.position = new Vector2(GameManager.Instance.ballController.gameObject.transform.position.x, GameManager.Instance.ballController.gameObject.transform.position.y) + (d+1) * dotFreq;
			}
    	}
    	else
    	{
            isDotsAppeared = true;
			// This mirrors the finger through the ball: mouse + 2 × (ball - mouse) = 2 × ball -
			// mouse. The throwing vector therefore points from the finger to the ball, like a
			// slingshot.
			Vector2 throwingReflect = mousePosition + 2 * (new Vector2(GameManager.Instance.ballController.transform.position.x, GameManager.Instance.ballController.transform.position.y) - mousePosition);
            throwingVector = throwingReflect - new Vector2(GameManager.Instance.ballController.gameObject.transform.position.x, GameManager.Instance.ballController.gameObject.transform.position.y);
			dotFreq = throwingVector / totalDotCount;
			for(int d=0; d<totalDotCount; d++)
			{
				// The pull-back line is stretched 4.5 times. For example, with the ball at (0,0)
				// and the finger at (1,-2), throwingVector is (-1,2), each step is (-0.1,0.2), and
				// the last dot lands at (-4.5,9).
				dots[d].transform.position = new Vector2(GameManager.Instance.ballController.gameObject.transform.position.x, GameManager.Instance.ballController.gameObject.transform.position.y) + (d+1) * dotFreq * 4.5f;
			}
    	}
        // A drag counts as begun only once the vector reaches length 1.
        if(throwingVector.magnitude >= 1f)
        {
            isTouchBegin = true;
        }

        // After a drag has begun, bringing the finger back within 0.5 of the ball cancels the aim
        // and returns to START with the dots hidden. The gap between 1 and 0.5 keeps small jitter
        // from toggling it.
        if(isTouchBegin == true && throwingVector.magnitude < 0.5f)
        {
            isTouchBegin = false;
            GameManager.Instance.inGameUIManager.ActivateInGamePanel(InGamePanels.START);
             GameManager.Instance.gameState = GameState.START;
             MoveDots();
        }

    }
    /// <summary>
    /// Shake the camera whenever a bonus is activated
    /// </summary>
    /// <param name="isBigShake">If set to <c>true</c> is big shake.</param>
    public void ShakeCamera(bool isBigShake)

    {
        // Completing any running camera tween first keeps repeated punches from building on an
        // offset that has not settled.
        Camera.main.transform.DOComplete();
        if (isBigShake)
        {
            // Punches the camera sideways by bgAndScreenDiff over 0.5 s with 10 vibrations and
            // elasticity 1; the small shake uses 30% of that distance.
            Camera.main.transform.DOPunchPosition(new Vector3(GameManager.Instance.bgAndScreenDiff, 0f), .5f, 10, 1f, false);

        }
        else
        {
            Camera.main.transform.DOPunchPosition(new Vector3(GameManager.Instance.bgAndScreenDiff * 0.3f, 0f), .5f, 10, 1f, false);
        }
    }

    /// <summary>
    /// Setting the positions of the character thtat will do end animation
    /// </summary>
    void SetEndGameAnimPositions()
    {
        // Parents both end-animation objects to the ball so they follow it during the zoom. The
        // won animation is centred on the ball with unit scale, and the skate animation only has
        // its rotation reset.
        GameManager.Instance.inGameAnims.armGameWonAnim.transform.parent = GameManager.Instance.ballController.transform;
        GameManager.Instance.inGameAnims.armGameWonAnim.transform.localPosition = Vector3.zero;
        GameManager.Instance.inGameAnims.armGameWonAnim.transform.localEulerAngles = Vector3.zero;
        GameManager.Instance.inGameAnims.armGameWonAnim.transform.localScale = Vector3.one;

        GameManager.Instance.inGameAnims.armSkateAnim.transform.parent = GameManager.Instance.ballController.transform;
        GameManager.Instance.inGameAnims.armSkateAnim.transform.localEulerAngles = Vector3.zero;

    }

    /// <summary>
    /// Setting player and needed components positions.
    /// </summary>
    public void SetPlayerPositionsToDefault()
    {

        // Undoes turn-specific changes: cannonballs, reversed controls, screen rotation, gravity,
        // slow effect and stick speed. Then the stick tweens back to playerStartingPos over 0.5 s.
        DestroyCannonBalls();
        isReverseControl = false;
        isScreenRotated = false;
        Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        currentGravity = GravityType.NONE;
        playerSlowedEffect.SetActive(false);
        stickSpeed = 300f;
        transform.DOLocalMove(playerStartingPos, .5f);
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0f);
        // The ball reset coroutine is started on this component, and Unity cannot start a
        // coroutine on an inactive GameObject, so the call is skipped when this object is
        // inactive.
        if (gameObject.activeSelf)
        {
            if (GameManager.Instance.ballController!=null)
            {
                StartCoroutine(GameManager.Instance.ballController.ResetBallVariablesOnPlayerLose());
            }
        }
    }

    /// <summary>
    /// Destroying the cannonballs in the scene.
    /// </summary>
    public void DestroyCannonBalls()
    {
        // Finds every active object tagged Cannonball and destroys it.
        GameObject[] Cannonballs = GameObject.FindGameObjectsWithTag("Cannonball");
        foreach(GameObject Cannonball in Cannonballs)
        {
            Destroy(Cannonball);
        }
    }
    /// <summary>
    /// Start the character that is behind the screen and will do starting animation 
    /// </summary>
    /// <returns></returns>
    public IEnumerator BeginStartingAnimProgress()
    {
        // Hides the ball and the stick while the entry animation plays, and keeps input blocked
        // through isStartingAnimEnd.
        isStartingAnimEnd = false;
        GameManager.Instance.ballController.gameObject.SetActive(false);
        stickImage.gameObject.SetActive(false);

        GameManager.Instance.inGameAnims.armSpawningParticle.gameObject.SetActive(true);
        GameManager.Instance.inGameAnims.armStartingAnim.gameObject.SetActive(true);
        
        GameManager.Instance.inGameAnims.armStartingAnim.Play("StartingAnim");
        
        // Waits one frame so the Animator has applied Play before its state is read. Otherwise the
        // loop could read the previous state and exit at once.
        yield return new WaitForEndOfFrame();
        // Polls each frame until layer 0 leaves the StartingAnim state, then puts the stick and
        // the ball back and lets input through.
        while (GameManager.Instance.inGameAnims.armStartingAnim.GetCurrentAnimatorStateInfo(0).IsName("StartingAnim"))
        {
            yield return new WaitForEndOfFrame();
        }
        
        GameManager.Instance.inGameAnims.armStartingAnim.gameObject.SetActive(false);
        stickImage.gameObject.SetActive(true);
        GameManager.Instance.ballController.gameObject.SetActive(true);
        isStartingAnimEnd = true;
    }

    /// <summary>
    /// Sets the player Min and Max Positions and width of the collider, so it stays between left and right of the screens
    /// </summary>
    public void FindPlayerBounds()
    {
        // The width includes the stick image's own x scale as well as the player's, while the
        // height uses only the player's y scale. The limits pull each border in by half the width.
        // For example, usableXRight 3 and width 1.2 give playerMaxXPos 2.4.
        playerStickHeight = stickImage.sprite.bounds.size.y * transform.localScale.y;
        playerStickWidth =  stickImage.sprite.bounds.size.x * stickImage.transform.localScale.x * transform.localScale.x;
        playerMaxXPos = GameManager.Instance.screenBorders.usableXRight - playerStickWidth / 2f;
        playerMinXPos = GameManager.Instance.screenBorders.usableXLeft + playerStickWidth / 2f;
    }
    #region Stick Collider Settings
    /// <summary>
    /// Hazards react only in PLAYING. Each one destroys the touching object, stops any curse
    /// already running and restores its speed and slow effect, then starts the new curse, so curses
    /// replace each other instead of stacking.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag.Equals("Fireball"))
        {
            if (GameManager.Instance.gameState == GameState.PLAYING)
            {
                Destroy(collision.gameObject);

                if (playerCursedCoroutine != null)
                {
                    StopCoroutine(playerCursedCoroutine);
                    playerSlowedEffect.SetActive(false);
                    stickSpeed = 300f;
                }
                playerCursedCoroutine = PlayerCursed(PlayerCurseType.FireBall);
                StartCoroutine(playerCursedCoroutine);
            }
        }
        else if (collision.transform.tag.Equals("Rock"))
        {
            if (GameManager.Instance.gameState == GameState.PLAYING)
            {
                Destroy(collision.gameObject);
               
                if (playerCursedCoroutine != null)
                {
                    StopCoroutine(playerCursedCoroutine);
                    playerSlowedEffect.SetActive(false);
                    stickSpeed = 300f;
                }
                playerCursedCoroutine = PlayerCursed(PlayerCurseType.Rock);
                StartCoroutine(playerCursedCoroutine);
            }
        }
        else if (collision.transform.tag.Equals("Cannonball"))
        {
            if (GameManager.Instance.gameState == GameState.PLAYING)
            {
                Destroy(collision.gameObject);
                
                if (playerCursedCoroutine != null)
                {
                    StopCoroutine(playerCursedCoroutine);
                    playerSlowedEffect.SetActive(false);
                    stickSpeed = 300f;
                }
                playerCursedCoroutine = PlayerCursed(PlayerCurseType.CannonBall);
                StartCoroutine(playerCursedCoroutine);
            }
        }
        else if (collision.transform.tag.Equals("FireCircle"))
        {
            if (GameManager.Instance.gameState == GameState.PLAYING)
            {
                Destroy(collision.gameObject);

                if (playerCursedCoroutine != null)
                {
                    StopCoroutine(playerCursedCoroutine);
                    playerSlowedEffect.SetActive(false);
                    stickSpeed = 300f;
                }
                playerCursedCoroutine = PlayerCursed(PlayerCurseType.FireCircle);
                StartCoroutine(playerCursedCoroutine);
            }
        }
        else if (collision.transform.tag.Equals("Lava"))
        {
            if (GameManager.Instance.gameState == GameState.PLAYING)
            {
                Destroy(collision.gameObject);
               
                if (playerCursedCoroutine != null)
                {
                    StopCoroutine(playerCursedCoroutine);
                    playerSlowedEffect.SetActive(false);
                    stickSpeed = 300f;
                }
                playerCursedCoroutine = PlayerCursed(PlayerCurseType.Lava);
                StartCoroutine(playerCursedCoroutine);
            }
        }
        else if (collision.transform.tag.Equals("Bonus") && GameManager.Instance.gameState != GameState.FREEZE)
        {
            SoundManager.Instance.PlaySound(InGameSoundTypes.INGAMEBONUS);
            currentBonus = collision.gameObject.GetComponent<BonusProperties>().bonusType;
            switch (currentBonus)
            {
                case BonusTypes.FIREBALL:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.ActivateFireBall();
                    break;
                case BonusTypes.FIREAMMO:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.ActivateFireAmmo();
                    break;
                case BonusTypes.SLOWDOWN:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.ActivateSlowDown();
                    break;
                case BonusTypes.TINYBAR:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.TinyBarActivated();
                    break;
                case BonusTypes.LIFE:
                    GameManager.Instance.bonusManager.ActivateLife(collision.gameObject);
                    break;
                case BonusTypes.TRIPLEBALL:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.TripleBallBonusActivated();
                    break;
                case BonusTypes.RANDOMBOMB:
                    Destroy(collision.gameObject);
                    // The random bomb coroutine runs on this component with the argument 3, so it
                    // stops if this GameObject is deactivated.
                    StartCoroutine(GameManager.Instance.bonusManager.RandomBombActivated(3));
                    break;
                case BonusTypes.MAXIBAR:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.MaxiBarActivated();
                    break;
                case BonusTypes.SHIELD:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.ActivateShield();
                    break;
                case BonusTypes.HELPERCANNON:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.ActivateHelperCannons();
                    break;
                case BonusTypes.WALL:
                    Destroy(collision.gameObject);
                    GameManager.Instance.bonusManager.ActivateWall();
                    break;

            }
        }
        

    }
	private void OnCollisionEnter2D(Collision2D collision)
	{
		// On a ball hit during play, the hit effect is moved to the first contact point at z -1
		// and replayed.
		if(collision.gameObject.tag.Equals("Ball") && GameManager.Instance.gameState == GameState.PLAYING)
		{
            SoundManager.Instance.PlaySound(InGameSoundTypes.BALLCOLLIDEWITHSTICK);


            ballCollisionEffect.transform.position =new Vector3(collision.contacts[0].point.x,collision.contacts[0].point.y,-1f);
            ballCollisionEffect.Play();

		}
	}
    #endregion

    /// <summary>
    /// The star rating of each level, 0 to 3, is stored under the key
    /// "IsLevel&lt;level&gt;Completed". GetInt returns 0 for a missing key, so a 0 on a level above
    /// 0 marks its first completion.
    /// </summary>
    public void CalculateAndPostScoreAndSetPleyerPrefs()
    {
        int levelScore = PlayerPrefs.GetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed");
        if ((levelScore == 0) && (GameManager.Instance.currentLevel > 0))
        {
            GameManager.Instance.isNewLevelUnlocked = true;
        }
        if (GameManager.Instance.isEndlessLevel == false)
        {
            if (GameManager.Instance.isBonusLevel)
            {
                // Bonus levels compare a score, where higher is better, against the hard and
                // medium thresholds. Regular levels compare end time, where lower is better.
                if(GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel >= GameManager.Instance.currentLevelHardTime)
                {
                    PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed", 3);
                }
                else if (GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel >= GameManager.Instance.currentLevelMediumTime)
                {
                    // Ratings of 2 and 1 are only written when they beat the stored value, so the
                    // best rating is kept. For example, a stored 2 stays when this run earns 2,
                    // and a 3 is always written.
                    if(levelScore < 2)
                        PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed", 2);
                }
                else
                {
                   if(levelScore < 1)
                        PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed", 1);
                }

            }
            else
            {
                if (GameManager.Instance.currentLevelEndTime <= GameManager.Instance.currentLevelHardTime)
                {
                    PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed", 3);
                }
                else if (GameManager.Instance.currentLevelEndTime <= GameManager.Instance.currentLevelMediumTime)
                {
                    if(levelScore < 2)
                        PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed", 2);
                }
                else
                {
                    if(levelScore < 1)
                        PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Completed", 1);
                }
            }
            
            // Endless levels skip the star update entirely, but every mode still posts its score
            // below.
            GameConstants.Instance.CalculateCurrentStars();
        }

        GameManager.Instance.PostScore();
    }

    /// <summary>
    /// Helps finish a level. After a one second delay, and only on non-boss, non-endless, non-bonus
    /// levels, it checks every 15 s whether the timer is running with 1 to 3 bricks left. If so, it
    /// sends a brick destroyer from one unit above the stick to the first brick over 1 s.
    /// </summary>
    private IEnumerator ReleaseBrickDestroyer()
    {
        yield return new WaitForSeconds(1f);
        if(LevelParameters.Instance.levels[GameManager.Instance.currentLevel].IsBossLevel == false && GameManager.Instance.isEndlessLevel == false && GameManager.Instance.isBonusLevel == false)
        {
            while(true)
            {
                yield return new WaitForSeconds(15f);
                // The loop ends once the level is finished.
                if(GameManager.Instance.isGameFinished == true)
                {
                    break;
                }
                if(GameManager.Instance.isCountingTime == true && GameManager.Instance.obstacleManager.bricks.Count <= 3 && GameManager.Instance.obstacleManager.bricks.Count > 0)
                {
                    // A first brick with a BrickManager is targeted unless it is
                    // SHIFTUNDESTRUCTABLE; otherwise a ShiftingBrick is targeted.
                    if(GameManager.Instance.obstacleManager.bricks[0].GetComponent<BrickManager>())
                    {
                        if(GameManager.Instance.obstacleManager.bricks[0].GetComponent<BrickManager>().obstacleType != ObstacleType.SHIFTUNDESTRUCTABLE)
                        {
                            createdBrickDestroyer = Instantiate(brickDestroyer, gameObject.transform.position + new Vector3(0f, 1f, 0f), Quaternion.identity);
                            createdBrickDestroyer.transform.DOMove(GameManager.Instance.obstacleManager.bricks[0].transform.position,1f);
                        }
                    }
                    else if (GameManager.Instance.obstacleManager.bricks[0].GetComponent<ShiftingBrick>())
                    {                        
                        createdBrickDestroyer = Instantiate(brickDestroyer, gameObject.transform.position + new Vector3(0f, 1f, 0f), Quaternion.identity);
                        createdBrickDestroyer.transform.DOMove(GameManager.Instance.obstacleManager.bricks[0].transform.position,1f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the pointer is over UI. With any touch present, only the first touch's
    /// finger is checked; without touches, the mouse pointer is checked.
    /// </summary>
    private bool CheckIsTouchOverUI()
    {
        if (Input.touchCount > 0)
        {
            if (!EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                return false;
            }
             
        }
        else if (!EventSystem.current.IsPointerOverGameObject())
            {
                return false;
            }
        return true;
        }
        
}
