/*
 * Runs the in-game settings panel. On enable it shows either the user-info block or the login
 * button, based on GameConstants.Instance.currentLoginType, and either hides or pulses the rate
 * button, based on the ISRATED pref. Start sets the music and sound checkboxes once. The button
 * handlers toggle SoundManager mute states, open external pages, switch SettingsPanel subpanels,
 * log out by clearing the GameConstants login data, or play a cloud transition before loading
 * MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameSettingPanel : MonoBehaviour
{
    public SettingsPanel settingPanel;
    public Sprite checkBoxSelected, checkBoxUnSelected;
    public Image musicConditionImage, soundConditionImage;
    public Text userName;
    public GameObject userInfoPanel, loginButton, rateUsButton;
    // Start is called before the first frame update
    void Start()
    {
        CheckMuteConditions();
    }
    private void OnEnable()
    {
        CheckLoginConditions();
        // GetInt returns 0 when ISRATED has never been set, so the rate button shows and pulses
        // until RateUsButtonPressed stores 1.
        if (PlayerPrefs.GetInt(GameConstantPlayerPrefs.ISRATED.ToString()) == 1)
        {
            rateUsButton.SetActive(false);
        }
        else
        {
            // The pulse loop never ends by itself. Deactivating this GameObject stops it, and each
            // OnEnable starts a new one.
            StartCoroutine(AnimateButton(rateUsButton));
        }
    }
    void CheckLoginConditions()
    {
        if (GameConstants.Instance.currentLoginType != LoginType.NONE)
        {
            userInfoPanel.SetActive(true);
            loginButton.SetActive(false);
            SetUserProfile();
        }
        else
        {
            loginButton.SetActive(true);
            userInfoPanel.SetActive(false);
        }
    }
    public void HomeButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        StartCoroutine(EnterLevel("MainMenu"));
    }
    public void LikeUsButtonPressed()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }
    /// <summary>
    /// Stores ISRATED = 1 as soon as the store page opens, whether or not a rating is given, so the
    /// rate button is hidden on the next enable.
    /// </summary>
    public void RateUsButtonPressed()
    {
        Application.OpenURL("market://details?id=YOUR_APP_ID");
        PlayerPrefs.SetInt(GameConstantPlayerPrefs.ISRATED.ToString(), 1);
    }
    public void LoginButtonPressed()
    {
        settingPanel.ActivateSettingsPanel(SettingPanels.SigninSettingsPanel);
    }
    public void DeactivataPanel()
    {
        settingPanel.ActivateSettingsPanel(SettingPanels.None);
    }
    /// <summary>
    /// In SelectLevelScene this needs an active object named LevelSelectUIPanel in order to reset
    /// its after-login flag. It then clears the login type and UserID, reinitialises, and refreshes
    /// the panel so the login button shows again.
    /// </summary>
    public void LogOutButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        if (SceneManager.GetActiveScene().name.Equals("SelectLevelScene"))
        {
            GameObject.Find("LevelSelectUIPanel").GetComponent<LevelSelectUIManager>().isAfterLoginProcessDone = false;
        }
        StartCoroutine(GameConstants.Instance.SetUserData(false));
        GameConstants.Instance.UserLoginType = LoginType.NONE.ToString();
        GameConstants.Instance.UserID = string.Empty;
        GameConstants.Instance.Init(true);
        CheckLoginConditions();
        Debug.Log("Logged Out");
    }
    public void MuteMusicButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        SoundManager.Instance.ChangeMusicMuteCondition();
        // A value of 1 shows the unselected sprite and any other value shows the selected one.
        // CheckMuteConditions uses the same mapping.
        if (SoundManager.Instance.CheckMusicMuteCondition() == 1)
        {
            musicConditionImage.sprite = checkBoxUnSelected;
        }
        else
        {
            musicConditionImage.sprite = checkBoxSelected;
        }
    }
    public void MuteSoundButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        SoundManager.Instance.ChangeSoundMuteCondition();
        if (SoundManager.Instance.CheckSoundMuteCondition() == 1)
        {
            soundConditionImage.sprite = checkBoxUnSelected;
        }
        else
        {
            soundConditionImage.sprite = checkBoxSelected;
        }
    }
    void CheckMuteConditions()
    {
        if (SoundManager.Instance.CheckMusicMuteCondition() == 1)
        {
            musicConditionImage.sprite = checkBoxUnSelected;
        }
        else
        {
            musicConditionImage.sprite = checkBoxSelected;
        }
        if (SoundManager.Instance.CheckSoundMuteCondition() == 1)
        {
            soundConditionImage.sprite = checkBoxUnSelected;
        }
        else
        {
            soundConditionImage.sprite = checkBoxSelected;
        }
    }
    void SetUserProfile()
    {
        userName.text = GameConstants.Instance.UserName;
    }
    /// <summary>
    /// Every second, punches the scale by 0.075 on each axis for 1 second, with vibrato 2 and
    /// elasticity 1, so each punch ends just as the next one starts.
    /// </summary>
    IEnumerator AnimateButton(GameObject currButton)
    {
        while (true)
        {
            currButton.transform.DOPunchScale(new Vector3(0.075f, 0.075f, 0.075f), 1, 2, 1);
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// The clouds cover the screen for animTime seconds before LoadScene runs, so the scene switch
    /// happens behind them.
    /// </summary>
    IEnumerator EnterLevel(string levelName)
    {
        CloudTransaction.Instance.SetCloudParentPos();
        CloudTransaction.Instance.AnimateClouds(true);
        yield return new WaitForSeconds(CloudTransaction.Instance.animTime);
        SceneManager.LoadScene(levelName);
    }
}
