/*
 * Drives the level-select screen: each frame it refreshes the life and gem counters and the
 * life-refill timer, shows the leaderboard buttons after a Facebook login, and shows or hides a
 * button that leads back to the player avatar. Button handlers go through ActivatePanel, which
 * shows one popup at a time, hides the rest, records the choice in selectedPanel and plays a scale
 * pop on it. Several handlers do nothing while selectedPanel is GIFTCIRCLE. Starting a level
 * records it in PlayerPrefs, plays a cloud transition and loads the act scene. Rewarded ads call
 * back into SelectLevelManager to grant the gift.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSelectUIManager : MonoBehaviour
{
    [Header("Other")]
    public SelectLevelManager selectLevelManager;

    public CanvasGroup whiteFadeOutGroup;

    [Header("UI")]
    public GameObject settingsButton;
    public SettingsPanel selectLevelSettings;
    public GameObject marketButton;
    public GameObject parkourButton;
    public GameObject purchaseLifePanel;
    public GameObject avatarLocaterButton;
    public Text confirmLevelText;
    public Text notEnoughStarsLevelText;
    public Text notEnoughStarsInfoText;
    /// <summary>
    /// ActivatePanel writes this and notEnoughStarsLevel into the NOTENOUGHSTARS and RATEUS texts,
    /// so both must hold the gate's values before that call.
    /// </summary>
    public int requiredStarsToEnterLevel;
    public int notEnoughStarsLevel;

    [Header("UIPanels")]
    public GameObject confirmLevelEntrancePanel;
    public GameObject notEnoughStarsPanel;
    public GameObject purchaseGemPanel;
    public GameObject marketPanel;
    public GameObject rateUsPanel;
    public GameObject doubleGiftPanel;
    public ParkourSelector parkourSelectorPanel;

    [Header("LifeUpElements")]
    public GameObject purchaseLifeButton;
    public Text currentLifeInfoText;
    public Text currentLife;
    public Text currentGem;
    public Image gainedGiftImage;
    public GameObject watchAdButton;
    public GameObject packageGainedEffects;

    //private variables
    private Coroutine animatePanelCoroutine;

    /// <summary>
    /// The current popup. Handlers compare it against GIFTCIRCLE to ignore taps, and the second
    /// PARKOURLEVEL press resets it to NONE.
    /// </summary>
    public LevelSelectorUIPanels selectedPanel = LevelSelectorUIPanels.NONE;
    public GameObject leaderBoardPanel;
    public GameObject customLeaderBoardButtons;
    /// <summary>
    /// Latches true once the Facebook leaderboard buttons are shown, which ends the per-frame work
    /// in CheckLoginConditions.
    /// </summary>
    public bool isAfterLoginProcessDone = false;

    /// <summary>
    /// Toggle state for the parkour selector: ActivatePanel(PARKOURLEVEL) opens the selector when
    /// this is false and closes it when it is true.
    /// </summary>
    private bool isParkourPanelActive;
    /// <summary>
    /// Latch set by SetUIElements once lives count as full. After that, the FULL label and the
    /// hidden purchase button are no longer touched.
    /// </summary>
    private bool isLivesFull;

    private void Start()
    {
        // When returning from a finished level, the white overlay starts fully opaque and fades
        // out over half a second.
        if (GameManager.Instance.isCurrentLevelFinished)
        {
            whiteFadeOutGroup.alpha = 1.0f;
            whiteFadeOutGroup.DOFade(0f, 0.5f);
        }
        
        GameManager.Instance.isEndlessLevel = false;
    }

    /// <summary>
    /// Runs every frame in this order: counters and refill timer, login-dependent buttons, then the
    /// avatar locator.
    /// </summary>
    private void Update()
    {
        SetUIElements();
        CheckLoginConditions();
        CheckCameraAndAvatarPosition();
    }

    /// <summary>
    /// Opens the sign-in tab of the settings panel, unless the gift circle is the selected panel.
    /// </summary>
    public void ConnectFBButtonPressed()
    {
        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
            selectLevelSettings.ActivateSettingsPanel(SettingPanels.SigninSettingsPanel);
        }
    }

    public void RateUsButtonPressed()
    {
        ActivatePanel(LevelSelectorUIPanels.RATEUS);
    }

    public void EndlessLevelButtonPressed()
    {
        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
            ActivatePanel(LevelSelectorUIPanels.PARKOURLEVEL);
        }
    }

    public void QuitButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// The ad outcome arrives later in HandleShowResult, which decides whether the gift is granted.
    /// </summary>
    public void WatchVideoToDoubleGift()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        Debug.Log("Video Watching Process");
        ShowRewardedAd();
    }

    public void ScrollCameraToAvatar()
    {
        selectLevelManager.ScrollCameraToAvatar();
    }

    /// <summary>
    /// Orthographic size is half the visible height, so the locator shows when the avatar is above
    /// or below the view. For example, with the camera at y 20, size 5 and the avatar at y 10, 20
    /// &gt; 10 + 5, so the button appears. Both off-screen cases set the same zero rotation.
    /// </summary>
    private void CheckCameraAndAvatarPosition()
    {
        if (Camera.main.transform.position.y > selectLevelManager.playerAvatar.transform.position.y + Camera.main.orthographicSize)
        {
            avatarLocaterButton.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            avatarLocaterButton.SetActive(true);

        }
        else if (Camera.main.transform.position.y < selectLevelManager.playerAvatar.transform.position.y - Camera.main.orthographicSize)
        {
            avatarLocaterButton.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            avatarLocaterButton.SetActive(true);

        }
        else
        {
            avatarLocaterButton.SetActive(false);
        }
    }

    public void ConfirmLevelAndPlay()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        SoundManager.Instance.PlaySound(SoundTypes.ARPEFFECT);

        // A first visit also marks the level as entered. LASTLYENTEREDLEVEL is updated in both
        // branches.
        if (!CheckIfLevelEnteredBefore(GameManager.Instance.currentLevel))
        {
            PlayerPrefs.SetInt("IsLevel" + GameManager.Instance.currentLevel + "Entered", 1);
            PlayerPrefs.SetInt(GameConstantPlayerPrefs.LASTLYENTEREDLEVEL.ToString(), GameManager.Instance.currentLevel);
        }
        else
        {
            PlayerPrefs.SetInt(GameConstantPlayerPrefs.LASTLYENTEREDLEVEL.ToString(), GameManager.Instance.currentLevel);
        }
        // Every 30 levels form one act. Level 30 gives 29/30f, which truncates to 0, so the scene
        // is Act1; level 31 gives 30/30f = 1, so the scene is Act2.
        StartCoroutine(EnterLevel("Act" + ((int)((GameManager.Instance.currentLevel - 1) / 30f) + 1)));
    }

    public void PurchaseLifePanelButton()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);

        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            ActivatePanel(LevelSelectorUIPanels.PURCHASELIFE);
        }
    }

    public void PurchaseGemPanelButton()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);

        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            ActivatePanel(LevelSelectorUIPanels.PURCHASEGEM);
        }
    }

    public void MarketPanelButton()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);

        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            ActivatePanel(LevelSelectorUIPanels.MARKET);
        }
    }

    /// <summary>
    /// Called from Update every frame.
    /// </summary>
    public void SetUIElements()
    {
        // Once isLivesFull is set, this method stops setting the FULL text and the purchase-life
        // button for the rest of this screen's life; the life and gem texts are refreshed each call.
        if (!isLivesFull)
        {
            // Lives count as full at or above MaxLife, or when permanent or temporary unlimited
            // lives are owned.
            if (GameConstants.Instance.CurrentLife >= GameConstants.Instance.MaxLife ||
                GameConstants.Instance.isUnlimitedLivesPurchased || GameConstants.Instance.CheckIfTemporaryUnlimitedLivesPuchased())
            {
                purchaseLifeButton.SetActive(false);
                currentLifeInfoText.text = LanguageLocalization.Instance.ConvertText("FULL");
                isLivesFull = true;
            }
            else
            {
                purchaseLifeButton.SetActive(true);
                // Otherwise the info text shows the countdown to the next life.
                UpdateTime();
            }
        }

        UpdateUIElements();
    }

    public void UpdateUIElements()
    {
        currentLife.text = GameConstants.Instance.CurrentLife.ToString();
        currentGem.text = GameConstants.Instance.CurrentGem.ToString();
    }

    /// <summary>
    /// Dispatches on the pressed button's GameObject name, and the Use and Buy names of each spell
    /// share one branch. If that spell is in stock, it is preselected, one is taken from inventory
    /// and the level starts. With none in stock, the preselection flag is cleared and the market
    /// opens instead. Any other name only clears the flag.
    /// </summary>
    public void SpellSelected(Button button)
    {
        GameManager.Instance.isPreBonusSelected = true;

        switch (button.name)
        {
            case "UseFireAmmo":
            case "FireAmmoBuy":
                if (GameConstants.Instance.FireAmmoInventory > 0)
                {
                    GameManager.Instance.preSelectedBonus = BonusTypes.FIREAMMO;
                    GameConstants.Instance.FireAmmoInventory--;
                    Debug.Log("Spell Package Progress");
                    ConfirmLevelAndPlay();
                }
                else
                {
                    GameManager.Instance.isPreBonusSelected = false;
                    ActivatePanel(LevelSelectorUIPanels.MARKET);
                }
                break;
            case "UseFireBall":
            case "FireBallBuy":
                if (GameConstants.Instance.FireBallInventory > 0)
                {
                    GameManager.Instance.preSelectedBonus = BonusTypes.FIREBALL;
                    GameConstants.Instance.FireBallInventory--;
                    Debug.Log("Spell Package Progress");
                    ConfirmLevelAndPlay();
                }
                else
                {
                    GameManager.Instance.isPreBonusSelected = false;
                    ActivatePanel(LevelSelectorUIPanels.MARKET);
                }
                break;
            case "UseSlowDown":
            case "SlowDownBuy":
                if (GameConstants.Instance.SlowDownInventory > 0)
                {
                    GameManager.Instance.preSelectedBonus = BonusTypes.SLOWDOWN;
                    GameConstants.Instance.SlowDownInventory--;
                    Debug.Log("Spell Package Progress");
                    ConfirmLevelAndPlay();
                }
                else
                {
                    GameManager.Instance.isPreBonusSelected = false;
                    ActivatePanel(LevelSelectorUIPanels.MARKET);
                }
                break;
            default:
                GameManager.Instance.isPreBonusSelected = false;
                break;
        }
    }

    /// <summary>
    /// Hides the gained-package effects and closes every popup.
    /// </summary>
    public void ConfirmWarning()
    {
        packageGainedEffects.SetActive(false);

        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        ActivatePanel(LevelSelectorUIPanels.NONE);
    }

    /// <summary>
    /// Stops any running pop animation and restores the shared defaults: leaderboard hidden,
    /// settings and market buttons shown, parkour button interactive. Each case then activates its
    /// own panel, deactivates the others, closes the parkour selector where it applies and starts
    /// AnimatePanel on the shown panel. A value without a case, such as GIFTCIRCLE, gets only the
    /// shared resets and becomes selectedPanel.
    /// </summary>
    public void ActivatePanel(LevelSelectorUIPanels currentPanel)
    {
        if (animatePanelCoroutine != null)
        {
            StopCoroutine(animatePanelCoroutine);
        }

        leaderBoardPanel.SetActive(false);
        settingsButton.SetActive(true);
        marketButton.SetActive(true);
        parkourSelectorPanel.thisButton.interactable = true;

        // With NONE the settings panel is left as it is, so closing popups does not also close
        // settings.
        if (currentPanel != LevelSelectorUIPanels.NONE)
        {
            selectLevelSettings.ActivateSettingsPanel(SettingPanels.None);

        }

        selectedPanel = currentPanel;

        switch (currentPanel)
        {
            case LevelSelectorUIPanels.MARKET:
                marketPanel.SetActive(true);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.ClosePanel();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(marketPanel));
                break;
            case LevelSelectorUIPanels.PURCHASEGEM:
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(true);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.ClosePanel();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(purchaseGemPanel));
                break;
            case LevelSelectorUIPanels.PURCHASELIFE:
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(true);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.ClosePanel();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(purchaseLifePanel));
                break;
            case LevelSelectorUIPanels.DOUBLEYOURGIFT:
                // The watch-ad button shows only while an ad is ready.
                if (!IsUnityAdsVideoReady())
                {
                    watchAdButton.SetActive(false);
                }
                else
                {
                    watchAdButton.SetActive(true);
                }
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(true);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.ClosePanel();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(doubleGiftPanel));
                break;
            // Level confirmation hides the settings and market buttons, shows the leaderboard,
            // locks the parkour button, and titles the panel with the localized word and the
            // current level number.
            case LevelSelectorUIPanels.CONFIRMLEVELENTRANCE:
                settingsButton.SetActive(false);
                marketButton.SetActive(false);
                leaderBoardPanel.SetActive(true);
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(true);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.thisButton.interactable = false;
                parkourSelectorPanel.ClosePanel();
                confirmLevelText.text = LanguageLocalization.Instance.ConvertText("Level") + " " + GameManager.Instance.currentLevel.ToString();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(confirmLevelEntrancePanel));
                break;
            case LevelSelectorUIPanels.NOTENOUGHSTARS:
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(true);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.ClosePanel();
                notEnoughStarsLevelText.text = LanguageLocalization.Instance.ConvertText("Level") + " " + notEnoughStarsLevel.ToString();
                notEnoughStarsInfoText.text = LanguageLocalization.Instance.ConvertText("Required Stars To Open Gate: ") + requiredStarsToEnterLevel.ToString();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(notEnoughStarsPanel));
                break;
            case LevelSelectorUIPanels.RATEUS:
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(true);
                parkourSelectorPanel.ClosePanel();
                notEnoughStarsLevelText.text = LanguageLocalization.Instance.ConvertText("Level") + " " + notEnoughStarsLevel.ToString();
                notEnoughStarsInfoText.text = LanguageLocalization.Instance.ConvertText("Required Stars To Open Gate: ") + requiredStarsToEnterLevel.ToString();
                animatePanelCoroutine = StartCoroutine(AnimatePanel(rateUsPanel));
                break;
            // This case toggles rather than opens. The closing press also resets selectedPanel to
            // NONE, and the opening press first refreshes which parkour levels are unlocked.
            case LevelSelectorUIPanels.PARKOURLEVEL:
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                if (isParkourPanelActive)
                {
                    isParkourPanelActive = false;
                    selectedPanel = LevelSelectorUIPanels.NONE;
                    parkourSelectorPanel.ClosePanel();
                }
                else
                {
                    parkourSelectorPanel.CheckParkourLevelsUnlockedUnlocked();
                    isParkourPanelActive = true;
                    parkourSelectorPanel.OpenPanel();
                }
                break;
            case LevelSelectorUIPanels.NONE:
                if (animatePanelCoroutine != null)
                {
                    StopCoroutine(animatePanelCoroutine);
                }
                marketPanel.SetActive(false);
                purchaseGemPanel.SetActive(false);
                purchaseLifePanel.SetActive(false);
                doubleGiftPanel.SetActive(false);
                confirmLevelEntrancePanel.SetActive(false);
                notEnoughStarsPanel.SetActive(false);
                rateUsPanel.SetActive(false);
                parkourSelectorPanel.ClosePanel();
                break;
        }
    }

    /// <summary>
    /// Pop-in effect: the panel's first child grows from zero to 1.25 in 0.15 s, then settles to 1
    /// over another 0.15 s. The panel needs at least one child for GetChild(0).
    /// </summary>
    private IEnumerator AnimatePanel(GameObject panel)
    {
        panel.transform.GetChild(0).localScale = Vector3.zero;
        panel.transform.GetChild(0).DOScale(1.25f, 0.15f);
        yield return new WaitForSeconds(0.15f);
        panel.transform.GetChild(0).DOScale(1.0f, 0.15f);
        yield return new WaitForSeconds(0.15f);
    }

    /// <summary>
    /// Opens the given panel after a two-second delay.
    /// </summary>
    private IEnumerator WaitAndActivatePanel(LevelSelectorUIPanels nextPanel)
    {
        yield return new WaitForSeconds(2.0f);
        ActivatePanel(nextPanel);
    }

    /// <summary>
    /// Until the latch is set, this runs every frame. An active Facebook session with the Facebook
    /// login type shows the custom leaderboard buttons once and stops further checks; any other
    /// state keeps them hidden.
    /// </summary>
    private void CheckLoginConditions()
    {
        if (!isAfterLoginProcessDone)
        {
            if (FBManager.Instance.IsFBLoggedIn() && GameConstants.Instance.currentLoginType == LoginType.FACEBOOK)
            {
                isAfterLoginProcessDone = true;
                customLeaderBoardButtons.SetActive(true);

            }
            else if (GameConstants.Instance.currentLoginType == LoginType.LOCAL)
            {
                customLeaderBoardButtons.SetActive(false);
            }
            else
            {
                customLeaderBoardButtons.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Formats the refill countdown as minutes:seconds and pads seconds below 10 with a zero. For a
    /// whole-second value of 125, 125 / 60 gives 2 and 125 % 60 gives 5, so the text reads 2:05.
    /// </summary>
    private void UpdateTime()
    {
        var minute = (GameConstants.Instance.remaininTimeToIncreaseLife / 60).ToString();
        string second;

        if (GameConstants.Instance.remaininTimeToIncreaseLife % 60 < 10)
        {
            second = "0" + (GameConstants.Instance.remaininTimeToIncreaseLife % 60).ToString();
        }
        else
        {
            second = (GameConstants.Instance.remaininTimeToIncreaseLife % 60).ToString();
        }

        currentLifeInfoText.text = minute.ToString() + ":" + second.ToString();
    }
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a level never confirmed (a key such as
    /// IsLevel7Entered) reads as not entered.
    /// </summary>
    public bool CheckIfLevelEnteredBefore(int currentLevel)
    {
        if (PlayerPrefs.GetInt("IsLevel" + currentLevel + "Entered") == 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks the same "rewardedVideo" placement that ShowRewardedAd plays.
    /// </summary>
    public bool IsUnityAdsVideoReady()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the rewarded ad with HandleShowResult as its callback. If no ad is ready, it logs and
    /// closes all popups instead.
    /// </summary>
    public void ShowRewardedAd()
    {
        packageGainedEffects.SetActive(false);
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("Ads Is Not Ready");
            ActivatePanel(LevelSelectorUIPanels.NONE);
        }
    }

    /// <summary>
    /// Finished and Skipped both grant the gift through ExecuteGainedGift(false) and close the
    /// popups. Failed only logs, so the current panel stays open.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                selectLevelManager.ExecuteGainedGift(false);
                ActivatePanel(LevelSelectorUIPanels.NONE);
				break;
            case ShowResult.Skipped:
                selectLevelManager.ExecuteGainedGift(false);
                ActivatePanel(LevelSelectorUIPanels.NONE);
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// Positions and plays the cloud cover, then waits for its animation time so the scene loads
    /// only after the cloud animation finishes.
    /// </summary>
    private IEnumerator EnterLevel(string levelName)
    {
        CloudTransaction.Instance.SetCloudParentPos();
        CloudTransaction.Instance.AnimateClouds(true);
        yield return new WaitForSeconds(CloudTransaction.Instance.animTime);
        SceneManager.LoadScene(levelName);
    }

    public void GetAppRequestsDatas()
    {
        FBManager.Instance.GetAppRequestsDatas();
    }

    /// <summary>
    /// Like GiveGift, this is ignored while the gift circle is the selected panel.
    /// </summary>
    public void AppInvite()
    {
        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            FBManager.Instance.AppInvite();
        }
    }

    public void GiveGift()
    {
        if (selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE)
        {
            FBManager.Instance.SendGift();
        }
    }
}
