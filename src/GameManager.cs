/*
 * Runs one level of the game: it keeps a single shared instance, finds the scene's managers, sets
 * the level type and timing from the scene name and LevelParameters, and builds a grid of slot
 * positions below the top wall. Call InitParameters once the scene is loaded. It fills the
 * references and the slot grid that Update, AttemptToCreateGem and the scoring code rely on.
 * Update advances the level timer and stops the ball once the game is finished. PostScore turns
 * the result into a level name and a score, then records it on the score server or keeps the best
 * value locally in PlayerPrefs, depending on the login type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Shared instance set in Awake; other components, such as the tutorial, read the level, game
    /// state, player and ball through it.
    /// </summary>
    public static GameManager Instance = null;

    [Header("* Game DATAS *")]
    public GameState gameState;
    /// <summary>
    /// Set from the active scene name in InitParameters for scenes not starting with "Act"; 0 marks
    /// the endless level, and the value indexes LevelParameters.levels.
    /// </summary>
    public int currentLevel = 1;
    public bool isCurrentLevelFinished, isNewLevelUnlocked, isFreeToPlayLevel;
    /// <summary>
    /// Set back to 1 by ResetGameParameters, which also destroys every ball except the tracked one.
    /// </summary>
    public int totalBallsOnScreen = 1;

    [Header("* Spins & Bonuses *")]
    public int normalSpinDamage = 1;
    public int destructiveSpinDamage = 2, megaSpinDamage = 3;
    public GameObject randomGem, excelentThrowImage, megaThrowImage;

    [Header("* Screen Parametrs *")]
    public GameObject simpleBrick;

    [Header("* Game Managers & Cotrollers*")]
    public ObstacleManager obstacleManager;
    public PlayerController playerController;
    public BallController ballController;
    public BonusManager bonusManager;
    public InGameUIManager inGameUIManager;
    public BonusLevelManager bonusLevelManager;
    public ScreenBorders screenBorders;
    public GameObject levelDesigner, inGameAnimations;
    public InGameAnimations inGameAnims;

    [Header("* Screen Bounds *")]
    public float screenHeight;
    public float screenWidth;

    #region Level Auto Complete With Defined Time
    [Header("*************************************")]
    [Header("* Star Parameters *")]
    public int currentLevelHardTime;
    public int currentLevelMediumTime;
    public int currentLevelLowTime;

    [Header("* Level Complete Duration Time Values *")]
    public float currentLevelEndTime;
    /// <summary>
    /// Set to zero in InitParameters and sent as the deathCount field by RecordUserScores.
    /// </summary>
    public int currentLevelDeathCount;
    public bool isGameFinished, isCountingTime;

    [Header("* Bonus Time Checkers *")]
    public bool isPreBonusSelected;
    public BonusTypes preSelectedBonus;
    #endregion

    [Header("* Borders *")]
    public float screenLeftPoint;
    public float screenRightPoint, screenTopPoint, screenBottomPoint, bgAndScreenDiff;

    [Header("*************************************")]
    [Header("* Bonus Type Checkers *")]
    public bool isBonusLevel;
    public bool isBossLevel, isEndlessLevel;
    /// <summary>
    /// Digit after "Level0" in an endless scene name, or 0 when the name is exactly six characters;
    /// it picks the leaderboard name and the PlayerPrefs key suffix.
    /// </summary>
    public int endlessLevelLevel;
    public bool isLevelDesigner;

    #region Dot Postion Arrangement - GetSlotPositions
    [Header("*************************************")]
    [Header("* List Slots */")]
    [HideInInspector]
    public int totalSlotCount;
    [HideInInspector]
    public List<Vector2> slotPositions;

    float simpleBrickHeight, simpleBrickWidth;
    float startingY, startingX, areaHeight;
    int maxObstaclesInCol;
    public int maxObstaclesInRow;
    float currentRowWidth;
    Vector2 startingPos;

    #endregion
    #region Gem Creation Finding a Random Place Method
    int randomGemPlace;
    Collider2D randomGemRaycast;
    Vector2 gemSize;
    #endregion

    #region Busy Server Rescue

    [Header("*************************************")]
    [Header("* Busy Server Rescue Constants */")]
    public float endlessLevelSlidingTreshold = 5f;
    #endregion

    /// <summary>
    /// Length of a bonus level in seconds; Update ends the level once currentLevelEndTime passes
    /// it.
    /// </summary>
    int bonusLevelTime = 30;

    /// <summary>
    /// The first instance becomes Instance; any later copy destroys its own GameObject, so only one
    /// manager stays in the scene.
    /// </summary>
    void Awake () {
        if (Instance == null) {
            Instance = this;
        }
        else if (Instance != this) {
            Destroy (gameObject);
        }
    }

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        // The timer runs only between the start of play and the finish, and it pauses while the
        // slow-down bonus is active, so that time is not counted against the player.
        if (!isGameFinished) {
            if (isCountingTime) {
                if (!bonusManager.isSlowDownBonusActive) {
                    currentLevelEndTime += Time.deltaTime;
                    if (isBonusLevel) {
                        // Bonus levels have no other end here: after 30 counted seconds the player
                        // controller's completion coroutine is started.
                        if (currentLevelEndTime > bonusLevelTime) {
                            StartCoroutine (playerController.GameCompleted ());
                        }
                    }
                }
            }
        }

        // Checked every frame, so the ball is held still for as long as the game stays finished.
        if (isGameFinished) {
            if (ballController != null)
                ballController.StopBall ();
        }
    }

    /// <summary>
    /// Prepares the level and must run before the rest of this class is used: the lookups, screen
    /// size and slot grid below are read by Update, AttemptToCreateGem and the scoring code.
    /// </summary>
    public void InitParameters () {
        Instance.isLevelDesigner = false;
        CustomAdsManager.Instance.LoadInterstitial ();
        isNewLevelUnlocked = false;
        isEndlessLevel = false;
        isCurrentLevelFinished = false;
        currentLevelDeathCount = 0;

        SoundManager.Instance.StopSound (BgSoundTypes.MENUBGMUSIC);
        SoundManager.Instance.PlaySound (BgSoundTypes.INGAMEBGMUSIC);

        // "Act" scenes hold up to 30 level objects under "Levels"; (currentLevel - 1) % 30 picks
        // the child to show, so level 31 turns on child 0.
        if (SceneManager.GetActiveScene ().name.Substring (0, 3).Equals ("Act")) {
            GameObject.Find ("Levels").transform.GetChild ((currentLevel - 1) % 30).gameObject.SetActive (true);
        }
        else {
            // Other scenes carry the level number from character 5 on: "Level12" gives '1', which
            // is not 0, so Substring(5) yields 12. "Level0" or "Level03" gives 0, the endless
            // level.
            currentLevel = int.Parse (SceneManager.GetActiveScene ().name[5].ToString ());
            if (currentLevel != 0) {
                currentLevel = int.Parse (SceneManager.GetActiveScene ().name.Substring (5));
            }

        }

        // Fixes rendering at 60 frames per second and physics at 50 steps per second, so ball
        // motion does not depend on the device's defaults.
        Application.targetFrameRate = 60;
        Time.fixedDeltaTime = 0.02f;

        if (isLevelDesigner) {
            levelDesigner = gameObject.transform.GetChild (0).gameObject;
            levelDesigner.SetActive (true);
        }

        // The level flags and, below, the star times are read from LevelParameters at index
        // currentLevel, so the endless level needs an entry at index 0.
        isBonusLevel = LevelParameters.Instance.levels[currentLevel].IsBonusLevel;
        isBossLevel = LevelParameters.Instance.levels[currentLevel].IsBossLevel;

        if (currentLevel == 0) {
            endlessLevelSlidingTreshold = 5f;
            isEndlessLevel = true;
            if (SceneManager.GetActiveScene ().name.Length == 6) {
                endlessLevelLevel = 0;
            }
            else {
                // For "Level03", character 6 is '3', so endlessLevelLevel is 3 and the scores go
                // to "Level03".
                endlessLevelLevel = int.Parse (SceneManager.GetActiveScene ().name[6].ToString ());
            }
        }

        inGameAnims = Instantiate (inGameAnimations, Vector3.zero, Quaternion.identity).GetComponent<InGameAnimations> ();

        currentLevelEndTime = 0f;
        isCountingTime = false;
        isGameFinished = false;

        // The obstacle manager, player, bonus manager, UI panels and screen borders must exist in
        // the scene for these lookups to succeed; the ball and the bonus level manager are looked
        // up only when present.
        obstacleManager = GameObject.FindGameObjectWithTag ("ObstacleManager").GetComponent<ObstacleManager> ();
        playerController = GameObject.Find ("Player").GetComponent<PlayerController> ();
        if (GameObject.FindGameObjectWithTag ("Ball") != null)
            ballController = GameObject.FindGameObjectWithTag ("Ball").GetComponent<BallController> ();
        if (GameObject.Find ("BonusLevelManager") != null && isBonusLevel) {
            bonusLevelManager = GameObject.Find ("BonusLevelManager").GetComponent<BonusLevelManager> ();
        }
        bonusManager = GameObject.Find ("BonusManager").GetComponent<BonusManager> ();
        inGameUIManager = GameObject.FindGameObjectWithTag ("InGameUIPanels").GetComponent<InGameUIManager> ();
        screenBorders = GameObject.Find ("ScreenBorders").GetComponent<ScreenBorders> ();

        // An orthographic camera sees twice its size vertically: size 5 gives a height of 10, and
        // an aspect of 0.5625 gives a width of 5.625.
        screenHeight = 2f * Camera.main.orthographicSize;
        screenWidth = screenHeight * Camera.main.aspect;

        currentLevelHardTime = LevelParameters.Instance.levels[currentLevel].HardTime;
        currentLevelMediumTime = LevelParameters.Instance.levels[currentLevel].MediumTime;
        currentLevelLowTime = LevelParameters.Instance.levels[currentLevel].LowTime;

        // The slot grid is built from the wall positions as they stand now, before LocateObjects
        // runs at the end of this method.
        InitializeSlotAreas ();

        // Reads as isBonusLevel || (0 <= currentLevel < 10): bonus levels and levels 0 to 9 hide
        // the ball and stick and open the tutorial panel without setting gameState; every other
        // level goes straight to START.
        if (isBonusLevel || currentLevel < 10 && currentLevel >= 0) {
            ballController.gameObject.SetActive (false);
            playerController.stickImage.gameObject.SetActive (false);
            inGameUIManager.ActivateInGamePanel (InGamePanels.TUTORIALPANEL);
        }
        else {
            gameState = GameState.START;
            inGameUIManager.ActivateInGamePanel (InGamePanels.START);
        }

        // The camera is treated as centred on the origin, so the edges are plus or minus half the
        // screen size; these values must be set before ScreenBorders.LocateObjects runs.
        screenBottomPoint = screenHeight / -2f;
        screenTopPoint = screenHeight / 2f;
        screenLeftPoint = screenWidth / -2f;
        screenRightPoint = screenWidth / 2f;
        screenBorders.LocateObjects ();
    }

    /// <summary>
    /// Run after the player loses: stops every coroutine on this manager, including gem attempts
    /// and score requests, and keeps only the tracked ball.
    /// </summary>
    public void ResetGameParameters () {
        StopAllCoroutines ();
        playerController.SetPlayerPositionsToDefault ();
        totalBallsOnScreen = 1;

        foreach (var item in GameObject.FindGameObjectsWithTag ("Ball")) {
            if (item.GetComponent<BallController> () != ballController) {
                Destroy (item);
            }
        }

        bonusManager.DeactivateBonusEffectsOnPLayerLose ();
    }

    /// <summary>
    /// Drops the gem on a random empty slot, testing a box of the gem collider's unscaled size at
    /// the slot centre.
    /// </summary>
    public IEnumerator AttemptToCreateGem () {
        gemSize = new Vector2 (randomGem.GetComponent<BoxCollider2D> ().size.x, randomGem.GetComponent<BoxCollider2D> ().size.y);

        // Makes at most 50 attempts, one per frame; the first slot whose box overlaps no collider
        // gets the gem at z -1, and if all 50 are taken no gem appears.
        for (int i = 0; i < 50; i++) {
            randomGemPlace = Random.Range (0, totalSlotCount);
            randomGemRaycast = Physics2D.OverlapBox (slotPositions[randomGemPlace], gemSize, 0f);
            if (randomGemRaycast == null) {
                Instantiate (randomGem, new Vector3 (slotPositions[randomGemPlace].x, slotPositions[randomGemPlace].y, -1f), Quaternion.identity);
                break;
            }
            yield return new WaitForEndOfFrame ();
        }

    }

    #region Score & Leader Board Algorithms
    /// <summary>
    /// Endless and bonus levels score points, where higher is better; other levels score elapsed
    /// time, where lower is better.
    /// </summary>
    public float CalculateScore () {
        if (isEndlessLevel) {
            return obstacleManager.endlessLevelScore * 1f;
        }
        if (isBonusLevel) {
            return bonusLevelManager.currentScoreOfBonusLevel * 1f;
        }
        // Rounds through text to three decimals: 12.34567 becomes "12.346" and then 12.346.
        return float.Parse (currentLevelEndTime.ToString ("F3"));
    }

    public int GetBonusLevelTime () {
        return bonusLevelTime;
    }

    /// <summary>
    /// Builds the leaderboard name: endless level 0 is "Level0", endless level 2 is "Level02", and
    /// normal level 12 is "Level12".
    /// </summary>
    public void PostScore () {
        string levelName;

        if (isEndlessLevel) {
            if (endlessLevelLevel <= 0)
                levelName = "Level0";
            else
                levelName = "Level0" + endlessLevelLevel.ToString ();
        }
        else {
            levelName = "Level" + currentLevel.ToString ();
        }

        // Outside the editor every result is recorded first; a best-score check follows for
        // Facebook and local logins.
        if (!Application.isEditor) {
            StartCoroutine (RecordUserScores (GameConstants.Instance.UserID, levelName, CalculateScore ()));

            if (FBManager.Instance.IsFBLoggedIn () && GameConstants.Instance.currentLoginType == LoginType.FACEBOOK) {
                StartCoroutine (GetUserScoreAndUpdateIfRequired (GameConstants.Instance.UserID, levelName, CalculateScore (), LoginType.FACEBOOK.ToString ()));
            }
            else if (GameConstants.Instance.currentLoginType == LoginType.LOCAL) {
                StartCoroutine (GetUserScoreAndUpdateIfRequired (GameConstants.Instance.UserID, levelName, CalculateScore (), LoginType.LOCAL.ToString ()));
            }
            else {
                // With no usable login, an endless score is kept in PlayerPrefs only if it beats
                // the stored one; other levels go through GameConstants.SetUserData.
                Debug.Log ("Not Connected User Data is Setting");
                if (isEndlessLevel) {
                    if (endlessLevelLevel <= 0) {
                        if (PlayerPrefs.GetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString ()) < obstacleManager.endlessLevelScore) {
                            PlayerPrefs.SetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString (), obstacleManager.endlessLevelScore);
                        }
                    }
                    else {
                        if (PlayerPrefs.GetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString () + endlessLevelLevel.ToString ()) < obstacleManager.endlessLevelScore) {
                            PlayerPrefs.SetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString () + endlessLevelLevel.ToString (), obstacleManager.endlessLevelScore);
                        }
                    }
                }
                else {
                    StartCoroutine (GameConstants.Instance.SetUserData (GameConstants.Instance.CalculateUserScoreData ()));
                }
            }
        }
        else {
            // In the editor only users with no login are handled, in the same local way; nothing
            // is sent to the server.
            if (GameConstants.Instance.currentLoginType == LoginType.NONE) {
                Debug.Log ("Not Connected User Data is Setting on Editor");
                if (isEndlessLevel) {
                    if (endlessLevelLevel <= 0) {
                        if (PlayerPrefs.GetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString ()) < obstacleManager.endlessLevelScore) {
                            PlayerPrefs.SetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString (), obstacleManager.endlessLevelScore);
                        }
                    }
                    else {
                        if (PlayerPrefs.GetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString () + endlessLevelLevel.ToString ()) < obstacleManager.endlessLevelScore) {
                            PlayerPrefs.SetInt (NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString () + endlessLevelLevel.ToString (), obstacleManager.endlessLevelScore);
                        }
                    }
                }
                else {
                    StartCoroutine (GameConstants.Instance.SetUserData (GameConstants.Instance.CalculateUserScoreData ()));
                }
            }
        }
    }

    /// <summary>
    /// Fetches the stored score for this level and posts the new one only if it is better, or if
    /// the stored value is 0 or missing.
    /// </summary>
    IEnumerator GetUserScoreAndUpdateIfRequired (string name, string levelName, float score, string loginType) {
        Debug.Log ("Finalizing Posting Score To : " + levelName);
        // A zero score is raised to 1 or 0.001 so that the posted value is never 0, which the
        // check below reads as no stored score.
        if (isBonusLevel || isEndlessLevel) {
            if (score == 0) {
                score = 1f;
            }
        }
        else {
            if (score == 0) {
                score = 0.001f;
            }
        }

        string[] scorelis = null;
        // The request is signed with an MD5 of the name, the level name and
        // GameConstants.secretKey; callers pass UserID as the name, which matches the name field
        // sent.
        string hash = Md5Sum (name + levelName + GameConstants.Instance.secretKey);
        WWWForm hs_post = new WWWForm ();
        hs_post.AddField ("name", GameConstants.Instance.UserID);
        hs_post.AddField ("levelname", levelName);
        hs_post.AddField ("userType", loginType);
        hs_post.AddField ("hash", hash);

        WWW hs_get = new WWW (GameConstants.Instance.getSingleScoreURL, hs_post);
        yield return hs_get;
        if (hs_get.error == null) {
            Debug.Log ("WWW Ok!: \n");
            hs_get.text.Replace ("\n\n", "\n");
            // The reply is read as lines of tab-separated fields, with the stored score in field
            // 3; empty lines and lines with a single field are skipped.
            scorelis = hs_get.text.Split (new char[] { '\n' });
            foreach (var item in scorelis) {
                string[] scoreLine = item.Split (new char[] { '\t' });
                if (!scoreLine[0].Equals (string.Empty) && scoreLine.Length > 1) {
                    // Points compare higher-is-better: stored 40 against a new 55 posts the new
                    // score.
                    if (isBonusLevel || isEndlessLevel) {
                        if (scoreLine[3] == null || scoreLine[3].Equals (string.Empty))
                            scoreLine[3] = "0";
                        if (float.Parse (scoreLine[3]) < score || float.Parse (scoreLine[3]) == 0) {
                            StartCoroutine (PostScores (name, levelName, score, loginType));
                        }
                        else {
                            Debug.Log ("User current score is better");
                        }
                    }
                    else {
                        if (scoreLine[3] == null || scoreLine[3].Equals (string.Empty))
                            scoreLine[3] = "0";
                        // Times compare lower-is-better: a stored 15.2 against a new 12.8 posts
                        // the new time.
                        if (float.Parse (scoreLine[3]) > score || float.Parse (scoreLine[3]) == 0) {
                            StartCoroutine (PostScores (name, levelName, score, loginType));
                        }
                        else {
                            Debug.Log ("User current score is better");
                        }
                    }
                }
            }
        }
        else {
            Debug.Log ("There was an error getting the high score: " + hs_get.error);
        }
    }

    /// <summary>
    /// Records every finished attempt with its death count; the name is sent as
    /// "UserID:UserLocation", and the same text goes into the hash.
    /// </summary>
    IEnumerator RecordUserScores (string name, string levelName, float score) {
        string hash = Md5Sum (name + ":" + GameConstants.Instance.UserLocation + levelName + score + GameConstants.Instance.secretKey);
        WWWForm hs_post = new WWWForm ();
        hs_post.AddField ("name", name + ":" + GameConstants.Instance.UserLocation);
        hs_post.AddField ("levelname", levelName);
        hs_post.AddField ("score", score.ToString ());
        hs_post.AddField ("deathCount", currentLevelDeathCount.ToString ());
        hs_post.AddField ("hash", hash);

        WWW hs_post_User_Scores = new WWW (GameConstants.Instance.recordUserScoresURL, hs_post);
        yield return hs_post_User_Scores;
        if (hs_post_User_Scores.error == null) {
            Debug.Log ("Recording User Scores Success Ok!: \n" + hs_post_User_Scores.text);
        }
        else {
            Debug.Log ("There was an error posting the high score: " + hs_post_User_Scores.error);
        }
    }

    /// <summary>
    /// Posts a better score; on success on a non-endless level it also updates the user data
    /// through GameConstants.
    /// </summary>
    IEnumerator PostScores (string name, string levelName, float score, string loginType) {
        string hash = Md5Sum (name + levelName + score + GameConstants.Instance.secretKey);
        WWWForm hs_post = new WWWForm ();
        hs_post.AddField ("name", name);
        hs_post.AddField ("levelname", levelName);
        hs_post.AddField ("score", score.ToString ());
        hs_post.AddField ("userType", loginType);
        hs_post.AddField ("hash", hash);

        WWW hs_get = new WWW (GameConstants.Instance.postScoreURL, hs_post);
        yield return hs_get;
        if (hs_get.error == null) {
            if (!isEndlessLevel) {
                StartCoroutine (GameConstants.Instance.SetUserData (GameConstants.Instance.CalculateUserScoreData ()));
            }
            Debug.Log ("WWW Ok!: \n");
        }
        else {
            Debug.Log ("There was an error posting the high score: " + hs_get.error);
        }
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as lowercase hex.
    /// </summary>
    string Md5Sum (string strToEncrypt) {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding ();
        byte[] bytes = ue.GetBytes (strToEncrypt);

        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider ();
        byte[] hashBytes = md5.ComputeHash (bytes);

        // Convert the hash bytes to a string (base 16)
        string hashString = "";

        // Each of the 16 hash bytes becomes two hex digits, with a left zero for values under 16,
        // so the result is already 32 characters long.
        for (int i = 0; i < hashBytes.Length; i++) {
            hashString += System.Convert.ToString (hashBytes[i], 16).PadLeft (2, '0');
        }

        return hashString.PadLeft (32, '0');
    }

    #endregion
    #region Dot Positon Arrangements
    /// <summary>
    /// Builds slotPositions, the centres of a brick-sized grid between the side walls, from just
    /// under the top wall down to y = -1.5. The steps must run in this order because each uses the
    /// values set by the one before.
    /// </summary>
    void InitializeSlotAreas () {
        slotPositions = new List<Vector2> ();
        simpleBrickWidth = simpleBrick.GetComponent<BoxCollider2D> ().size.x * simpleBrick.transform.localScale.x;
        simpleBrickHeight = simpleBrick.GetComponent<BoxCollider2D> ().size.y * simpleBrick.transform.localScale.y;
        // The first row's centre is half a brick below the top wall's lower edge: a wall at y 5
        // with a scaled height of 1 and a brick height of 0.5 gives 4.25.
        startingY = screenBorders.topWall.transform.position.y - screenBorders.topWall.GetComponent<BoxCollider2D> ().size.y * screenBorders.topWall.transform.localScale.y / 2f - simpleBrickHeight / 2f;
        DecleraAreaHeight ();
        DeclareCurrentRowWidthParameters ();
        DeclareSlotAres ();
    }

    void DecleraAreaHeight () {
        // Rows are counted down to y = -1.5: from 4.25 with a brick height of 0.5, |5.75 / 0.5| is
        // truncated to 11 rows.
        areaHeight = Mathf.Abs (startingY - -1.5f);
        maxObstaclesInCol = Mathf.Abs ((int) (areaHeight / simpleBrickHeight));
    }

    void DeclareCurrentRowWidthParameters () {
        // The row runs between the inner faces of the two walls, using each wall's unscaled
        // collider width, and only whole bricks fit.
        startingX = screenBorders.leftWall.transform.position.x + screenBorders.leftWall.GetComponent<BoxCollider2D> ().size.x / 2f;
        currentRowWidth = Mathf.Abs (startingX - (screenBorders.rightWall.transform.position.x - screenBorders.rightWall.GetComponent<BoxCollider2D> ().size.x / 2f));
        maxObstaclesInRow = (int) (currentRowWidth / simpleBrickWidth);
        // Re-centres the row on x = 0: 7 bricks of width 0.8 give a first centre of -2.8 + 0.4 =
        // -2.4, so the centres run from -2.4 to 2.4.
        startingX = 0 - maxObstaclesInRow / 2f * simpleBrickWidth + simpleBrickWidth / 2f;
        startingPos = new Vector2 (startingX, startingY);
    }

    /// <summary>
    /// Clears and refills the list, so calling it again rebuilds the grid, and sets totalSlotCount
    /// to rows times columns.
    /// </summary>
    void DeclareSlotAres () {
        slotPositions.Clear ();
        for (int j = 0; j < maxObstaclesInCol; j++) {
            for (int i = 0; i < maxObstaclesInRow; i++) {
                // Column i moves right by a brick width and row j moves down by a brick height
                // from startingPos.
                slotPositions.Add (startingPos + new Vector2 (i * simpleBrickWidth, -j * simpleBrickHeight));
            }
        }
        totalSlotCount = slotPositions.Count;
    }
    #endregion
}
