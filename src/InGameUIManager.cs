/*
 * Drives the in-game interface of a level: ActivateInGamePanel switches which UI panels are
 * visible and records currentPanel, and the button handlers route pause, resume, exit, replay,
 * tutorial and gift flows through it. Pausing saves the game state and panel, sets Time.timeScale
 * to 0 and puts the game in FREEZE. Pressing pause again runs a three-second countdown in Update
 * on unscaled time, then restores both saved values. ExecuteGainedGift adds gifts to GameConstants
 * once on collection, and again when a rewarded video finishes or is skipped. Leaving the level
 * covers the screen with the cloud transition and loads the next scene only after it has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using DG.Tweening;
using DG.Tweening.Core;

/// <summary>
/// Kinds of reward that ExecuteGainedGift adds to the GameConstants inventories, gem count or
/// lives.
/// </summary>
public enum GiftType
{
    FIREBALL,
    FIREAMMO,
    SLOWDOWN,
    GEM,
    TRIPLEGEM,
    MULTIPLEGEM,
    PACKAGE,
    LIFE
}

/// <summary>
/// Panel layouts chosen by ActivateInGamePanel; each value with a case there sets its own
/// combination of visible and hidden panels.
/// </summary>
public enum InGamePanels
{
    WINPANEL,
    PAUSEPANEL,
    STONE_BREAK,
    START,
    SPELL,
    COUNTDOWN,
    PLAYING,
    GIFTGAINED,
    MARKETPANEL,
    PURCHASELIFE,
    PURCHASEGEM,
    TUTORIALPANEL
}

public class InGameUIManager : MonoBehaviour
{
    public Canvas leaderboardCanvas;
    public InGamePanels currentPanel;
    public GameObject scorePanel;
    public GameObject frozenTimeImage;
    public GameObject tutorialPanel;
    public GameObject marketPanel;
    public GameObject purchaseLifePanel;
    public GameObject purchaseGemPanel;
    public GameObject currentGemPanel;
    public GameObject gainedGiftPanel;
    public GameObject spellSelectionPanel;
    public GameObject spellsPanel;
    public GameObject youWinPanel;
    public GameObject pausePanel;
    public GameObject pauseButton;
    public GameObject lifePanel;
    public GameObject bonusLevelScorePanel;
    public GameObject endlessLevelScorePanel;
    public Text bonusLevelScoreText;
    public Text countDownText;
    public BossLifePanel bossLifePanel;
    /// <summary>
    /// Game state saved when pausing; on resume PLAYING is restored as PLAYING and any other state
    /// becomes IDLE.
    /// </summary>
    public GameState previousState;
    /// <summary>
    /// True from the first pause press until the countdown reaches zero, so a second press during
    /// the pause starts the countdown instead of pausing again.
    /// </summary>
    public bool isGamePaused;
    /// <summary>
    /// Set by the resume press; while true, Update counts down one step per real second.
    /// </summary>
    private bool countDownBegin;
    /// <summary>
    /// Collects unscaled seconds toward the next countdown step and is reset to 0 at each step.
    /// </summary>
    private float countdownTimer;
    /// <summary>
    /// Number shown by the countdown; it starts at 3 and is set back to 3 once it reaches 0, so
    /// each resume shows 3, 2, 1.
    /// </summary>
    private int countDownAfterPause = 3;
    /// <summary>
    /// Read by ExecuteGainedGift to decide what to add; CollectGainedGemButton overwrites it with
    /// GEM.
    /// </summary>
    public GiftType currentGiftType;
    public Text mainPanelCurrentLifeText;
    /// <summary>
    /// Panel that was showing when the pause began; reopened after the countdown and by
    /// ExitGemMarketButtonPressed, and only PauseButtonPressed assigns it here.
    /// </summary>
    public InGamePanels previousPanel;


    void Start()
    {
        // Adjusts the main camera viewport to the fixed aspect ratio before the canvases are bound
        // to that camera.
        StaticScripts.Instance.LetterBox();

        // Reveals the scene with the cloud transition, centred on the camera.
        AnimateClouds(Camera.main.transform.position);

        // Both canvases render through the main camera at 6 units in front of it, so they follow
        // the adjusted viewport.
        this.gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
        leaderboardCanvas.worldCamera = Camera.main;
        this.gameObject.GetComponent<Canvas>().planeDistance = 6f;
        leaderboardCanvas.planeDistance = 6f;

        // Shows the stored life count at level start.
        mainPanelCurrentLifeText.text = GameConstants.Instance.CurrentLife.ToString();
    }

    void Update()
    {
        if (countDownBegin)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0 from the pause.
            countdownTimer += Time.unscaledDeltaTime;
            if (countdownTimer >= 1f)
            {
                // Example: starting from 3, the text shows 2 after one real second and 1 after
                // two; at three seconds the count reaches 0 and the game resumes.
                countDownAfterPause--;
                countdownTimer = 0;
                countDownText.text = countDownAfterPause.ToString();
                if (countDownAfterPause == 0)
                {
                    countDownBegin = false;
                    countDownAfterPause = 3;
                    isGamePaused = false;
                    // The saved panel is restored first, and the state assignment below then
                    // overrides any state ActivateInGamePanel set, such as START for the START
                    // panel.
                    ActivateInGamePanel(previousPanel);
                    if (previousState != GameState.PLAYING)
                    {
                        GameManager.Instance.gameState = GameState.IDLE;
                    }
                    else
                    {
                        GameManager.Instance.gameState = GameState.PLAYING;
                    }
                    // Time restarts only after the state is restored, so gameplay resumes already
                    // in the right state.
                    Time.timeScale = 1f;
                }
            }
        }
    }

    /// <summary>
    /// Button Functions
    /// </summary>

    public void ExitButtonPressed()
    {
        // Stops the level timer and bonus effects before leaving. timeScale goes back to 1 because
        // EnterLevel waits with WaitForSeconds, which uses scaled time and would never finish at
        // 0.
        GameManager.Instance.isCountingTime = false;
        GameManager.Instance.bonusManager.DeactivateBonusEffectsOnPLayerLose();
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        Time.timeScale = 1f;
        StartCoroutine(EnterLevel("SelectLevelScene"));
    }

    /// <summary>
    /// Plays the covering cloud animation, waits for its duration, then loads the named scene; the
    /// wait ends only while Time.timeScale is above 0.
    /// </summary>
    private IEnumerator EnterLevel(string levelName)
    {
        CloudTransaction.Instance.SetCloudParentPos();
        CloudTransaction.Instance.AnimateClouds(true);
        yield return new WaitForSeconds(CloudTransaction.Instance.animTime);
        SceneManager.LoadScene(levelName);
    }

    public void ExitTutorialButtonPressed()
    {
        // Bonus levels skip the start panel: the stick and ball are shown, play begins at once and
        // the bonus level manager runs its first step.
        if (GameManager.Instance.isBonusLevel)
        {
            GameManager.Instance.playerController.stickImage.gameObject.SetActive(true);
            GameManager.Instance.ballController.gameObject.SetActive(true);
            ActivateInGamePanel(InGamePanels.PLAYING);
            GameManager.Instance.gameState = GameState.PLAYING;
            GameManager.Instance.bonusLevelManager.FirstProcess();
        }
        else
        {
            // Other levels go to the spell-selection start panel and run the player's opening
            // animation as a coroutine on this component.
            ActivateInGamePanel(InGamePanels.START);
            GameManager.Instance.gameState = GameState.START;
            StartCoroutine(GameManager.Instance.playerController.BeginStartingAnimProgress());
        }
    }

    public void ExitGemMarketButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        // Returns to the panel saved at the last pause, since previousPanel changes only when
        // pausing.
        ActivateInGamePanel(previousPanel);
    }

    public void DontWatchVideoToDouble() //to not watch video and return to select panel
    {
        // Ends the level the same way as the exit button, without a second award.
        ExitButtonPressed();
    }

    public void CollectGainedGemButton()
    {
        // Awards one gem as the first gift; setting the type to GEM means a later doubling also
        // adds a gem.
        currentGiftType = GiftType.GEM;
        ExecuteGainedGift(true);
    }

    public void WatchAVideoToDoubleGift()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        //Call Video Ad To Unity Ads
        ShowRewardedAd();
    }

    public void PauseButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        if (isGamePaused)
        {
            // Second press while paused: the countdown text is reset and Update takes over,
            // resuming after three real seconds.
            countdownTimer = 0;
            countDownText.text = countDownAfterPause.ToString();
            countDownBegin = true;
            ActivateInGamePanel(InGamePanels.COUNTDOWN);
        }
        else
        {
            // First press: the current state and panel are saved before the pause panel replaces
            // them, so they can be restored later.
            previousState = GameManager.Instance.gameState;
            previousPanel = currentPanel;
            isGamePaused = true;
            ActivateInGamePanel(InGamePanels.PAUSEPANEL);
            GameManager.Instance.gameState = GameState.FREEZE;
            // Freezes scaled time, which also stops WaitForSeconds waits and scaled updates until
            // resume.
            Time.timeScale = 0f;
        }
        
    }

    public void ReplayButtonPressed()
    {
        // An interstitial ad is requested before the current scene is reloaded through the cloud
        // transition.
        CustomAdsManager.Instance.ShowInterstitial();
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        // Lets the scaled wait in EnterLevel finish even if the game was paused.
        Time.timeScale = 1f;
        StartCoroutine(EnterLevel(SceneManager.GetActiveScene().name));
    }

    public void ActivateInGamePanel(InGamePanels currPanel)
    {
        // Hides the gem counter and records the new panel, then enables only the panels for that
        // layout. Values without a case, such as STONE_BREAK and SPELL, only hide the gem counter
        // and update currentPanel.
        currentGemPanel.SetActive(false);
        currentPanel = currPanel;
        switch (currPanel)
        {
            case InGamePanels.PAUSEPANEL:
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(true);
                pauseButton.SetActive(false);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                tutorialPanel.SetActive(false);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                break;
            case InGamePanels.WINPANEL:
                youWinPanel.SetActive(true);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(false);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                scorePanel.SetActive(false);
                tutorialPanel.SetActive(false);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                break;
            case InGamePanels.PLAYING:
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(true);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(true);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                tutorialPanel.SetActive(false);
                // Here the bonus and endless score panels are only switched on, never off, so for
                // other level types they keep their previous visibility.
                if (GameManager.Instance.isBonusLevel)
                {
                    bonusLevelScorePanel.SetActive(true);
                }
                if (GameManager.Instance.isEndlessLevel)
                {
                    endlessLevelScorePanel.SetActive(true);
                }
                break;
            case InGamePanels.START:
                // Entering START also sets the game state, which the resume logic in Update can
                // override afterwards.
                GameManager.Instance.gameState = GameState.START;
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(true);
                spellsPanel.SetActive(true);
                // The spell list is hidden when a pre-bonus was chosen, leaving only the
                // surrounding selection panel.
                if (GameManager.Instance.isPreBonusSelected)
                {
                    spellsPanel.SetActive(false);
                }
                pausePanel.SetActive(false);
                pauseButton.SetActive(true);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(true);
                // Stops the bonus manager's stored life-increase coroutine if one is set.
                if(GameManager.Instance.bonusManager.increaseLifeCoroutine != null)
                {
                    StopCoroutine(GameManager.Instance.bonusManager.increaseLifeCoroutine);
                }
                StartCoroutine(AnimatePanel(spellSelectionPanel));
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                tutorialPanel.SetActive(false);
                if (GameManager.Instance.isBonusLevel)
                {
                    bonusLevelScorePanel.SetActive(true);
                }
                if (GameManager.Instance.isEndlessLevel)
                {
                    endlessLevelScorePanel.SetActive(true);
                }
                break;
            case InGamePanels.COUNTDOWN:
                // The countdown layout hides everything but the countdown text and leaves the
                // score panels as they were.
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(false);
                countDownText.gameObject.SetActive(true);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                tutorialPanel.SetActive(false);
                break;
            case InGamePanels.MARKETPANEL:
                // Market, life purchase and gem purchase are the only layouts that show the
                // current gem counter.
                currentGemPanel.SetActive(true);
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(false);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(true);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                StartCoroutine(AnimatePanel(marketPanel));
                tutorialPanel.SetActive(false);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                break;
            case InGamePanels.GIFTGAINED:
                // Opening the gift panel awards the first gem through CollectGainedGemButton
                // before the panels change.
                CollectGainedGemButton();
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(false);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(true);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                tutorialPanel.SetActive(false);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                break;
            case InGamePanels.PURCHASELIFE:
                currentGemPanel.SetActive(true);
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(true);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(true);
                tutorialPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                StartCoroutine(AnimatePanel(purchaseLifePanel));
                break;
            case InGamePanels.PURCHASEGEM:
                currentGemPanel.SetActive(true);
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(true);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(true);
                tutorialPanel.SetActive(false);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                StartCoroutine(AnimatePanel(purchaseGemPanel));
                break;
            case InGamePanels.TUTORIALPANEL:
                youWinPanel.SetActive(false);
                spellSelectionPanel.SetActive(false);
                pausePanel.SetActive(false);
                pauseButton.SetActive(false);
                countDownText.gameObject.SetActive(false);
                marketPanel.SetActive(false);
                gainedGiftPanel.SetActive(false);
                lifePanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                tutorialPanel.SetActive(true);
                bonusLevelScorePanel.SetActive(false);
                endlessLevelScorePanel.SetActive(false);
                StartCoroutine(AnimatePanel(tutorialPanel));
                break;
        }
        // In endless levels the score, life and spell-selection panels are hidden after every
        // layout, overriding what the case enabled.
        if (GameManager.Instance.isEndlessLevel)
        {
            scorePanel.SetActive(false);
            lifePanel.SetActive(false);
            spellSelectionPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Pops the panel's first child in, scaling it from 0 to 1.25 in 0.15 s and back to 1 in 0.15
    /// s. The panel needs at least one child, and the waits use scaled time.
    /// </summary>
    IEnumerator AnimatePanel(GameObject panel)
    {
        panel.transform.GetChild(0).localScale = Vector3.zero;
        panel.transform.GetChild(0).DOScale(1.25f, 0.15f);
        yield return new WaitForSeconds(0.15f);
        panel.transform.GetChild(0).DOScale(1f, 0.15f);
        yield return new WaitForSeconds(0.15f);
    }

    /// <summary>
    /// Adds one unit of the current gift type; PACKAGE adds one of each item plus a gem, and
    /// TRIPLEGEM adds three gems. A first award stays on the current panel. A doubled award then
    /// returns to START if the life purchase panel is open, and otherwise exits the level.
    /// </summary>
    public void ExecuteGainedGift(bool isFirstTime)
    {
        switch (currentGiftType)
        {
            case GiftType.FIREBALL:
                Debug.Log("Gift : FireBall");
                GameConstants.Instance.FireBallInventory += 1;
                break;
            case GiftType.FIREAMMO:
                Debug.Log("Gift : FireAmmo");
                GameConstants.Instance.FireAmmoInventory += 1;
                break;
            case GiftType.SLOWDOWN:
                Debug.Log("Gift : Slowdown");
                GameConstants.Instance.SlowDownInventory += 1;
                break;
            case GiftType.GEM:
                GameConstants.Instance.CurrentGem += 1;
                Debug.Log("Gift : Gem");
                break;
            case GiftType.TRIPLEGEM:
                GameConstants.Instance.CurrentGem += 3;
                Debug.Log("Gift : TripleGem");
                break;
            case GiftType.PACKAGE:
                GameConstants.Instance.FireBallInventory += 1;
                GameConstants.Instance.FireAmmoInventory += 1;
                GameConstants.Instance.SlowDownInventory += 1;
                GameConstants.Instance.CurrentGem += 1;
                Debug.Log("Gift : Package");
                break;
            case GiftType.LIFE:
                GameConstants.Instance.CurrentLife += 1;
                Debug.Log("Gift : Life");
                break;
        }
        if (isFirstTime)
        {
            Debug.Log("FirstGift");
        }
        else
        {
            
            Debug.Log("Gift Doubled");
            // After a doubled gift on the life purchase panel, the level goes back to the
            // spell-selection panel instead of being left.
            if (currentPanel == InGamePanels.PURCHASELIFE)
            {
                ActivateInGamePanel(InGamePanels.START);
                GameManager.Instance.gameState = GameState.START;
            }
            else
            {
                ExitButtonPressed();
            }
        }
    }

    private void AnimateClouds(Vector3 pos)
    {
        // Plays the opening cloud animation only if the clouds are still visible, first moving the
        // cloud object to the camera's x and y at z 0.
        if (CloudTransaction.Instance.isCloudsVisible)
        {
            CloudTransaction.Instance.transform.position = new Vector3(pos.x, pos.y, 0);
            CloudTransaction.Instance.AnimateClouds(false);
        }
    }

    /// <summary>
    /// Reports whether the rewardedVideo placement that ShowRewardedAd uses can be shown now.
    /// </summary>
    public bool IsUnityAdsVideoReady()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shows the rewarded video and passes its result to HandleShowResult; if the placement is not
    /// ready, the level is exited without a second award.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("Unity Ad Not Ready");
            ExitButtonPressed();
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Resets the time scale before every path below, each of which may load a scene through
        // EnterLevel.
        Time.timeScale = 1f;
        switch (result)
        {
            // Finished and Skipped both grant the gift again as a doubled award; only Failed exits
            // without it.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Debug.Log("Video Watched To Double Gift");
                ExecuteGainedGift(false);
                break;
            case ShowResult.Skipped:
                Debug.Log("Video Watched To Double Gift");
                ExecuteGainedGift(false);
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                ExitButtonPressed();
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
