/*
 * Drives the main menu. Start letterboxes the screen, animates the clouds and begins loading
 * SelectLevelScene in the background with activation held back. Pressing Play plays the cloud
 * transition for CloudTransaction's animTime and then lets the preloaded scene activate. Update
 * re-checks the login type every frame to show or hide the login button, and Escape saves user
 * data, schedules a notification and quits.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuSettings : MonoBehaviour {

    public SettingsPanel settingsPanel;

    public GameObject loginButton;

    public AsyncOperation asyncLevelSelect;

    // Use this for initialization
    private void Start () {
        // do the letterboxing
        StaticScripts.Instance.LetterBox();

        // Animate Cloud
        CloudTransaction.Instance.AnimateClouds(false);
        // Loading starts here so the level-select scene is ready when Play is pressed; holding
        // activation keeps the menu on screen meanwhile.
        asyncLevelSelect = SceneManager.LoadSceneAsync("SelectLevelScene");
        asyncLevelSelect.allowSceneActivation = false;
        // Restet position to 0,0,0
        CloudTransaction.Instance.transform.position = Vector3.zero;
    }

    // Update is called once per frame
    private void Update () {
        // Polling every frame means the button hides as soon as either login path updates
        // UserLoginType.
        GetLoginType();

        if (Input.GetKeyDown(KeyCode.Escape)) {
            QuitButtonPressed();
        }
    }

    public void TestLifeButton() {
        GameConstants.Instance.CurrentLife = 10;
    }

    public void QuitButtonPressed() {
        // The save coroutine is only started here; Application.Quit follows in the same frame.
        StartCoroutine(GameConstants.Instance.SetUserData(false));
        GameConstants.Instance.CalculateNotificationTimeAndScheduleIt();
        Application.Quit();
    }

    public void PlayButtonPressed() {
        StartCoroutine(PlayButtonTransaction());
    }

    public void GetLoginType() {
        if (GameConstants.Instance.UserLoginType == LoginType.FACEBOOK.ToString() ||
            GameConstants.Instance.UserLoginType == LoginType.LOCAL.ToString()) {
            loginButton.SetActive(false);
        } else {
            loginButton.SetActive(true);
        }
    }

    public void LoginButtonPressed() {
        settingsPanel.ActivateSettingsPanel(SettingPanels.SigninSettingsPanel);
    }

    /// <summary>
    /// Scales the panel's first child from 0 up to 1.25 over 0.15 s, then back down to 1.
    /// </summary>
    private IEnumerator AnimatePanel(GameObject panel) {
        panel.transform.GetChild(0).localScale = Vector3.zero;
        panel.transform.GetChild(0).DOScale(1.25f, 0.15f);
        yield return new WaitForSeconds(.15f);
        panel.transform.GetChild(0).DOScale(1f, 0.15f);
    }

    private IEnumerator PlayButtonTransaction() {
        CloudTransaction.Instance.AnimateClouds(true);
        // Activation waits for the full cloud animation, so the scene switch happens behind the
        // clouds.
        yield return new WaitForSeconds(CloudTransaction.Instance.animTime);
        asyncLevelSelect.allowSceneActivation = true;
    }
}
