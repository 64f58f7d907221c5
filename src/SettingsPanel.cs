/*
 * Switches the menu's settings overlay between the game settings panel, the sign-in panel and
 * nothing. The toggle methods flip two flags and call ActivateSettingsPanel, which shows at most
 * one panel, closes the level-select panel when levelSelectUIManager is assigned, and plays a
 * pop-in animation. When the gift circle is showing, the settings button does nothing except play
 * its click sound. Only the None case clears the flags inside ActivateSettingsPanel; for the other
 * panels the flags are set by the toggle methods.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// different types of panels in the main menu
public enum SettingPanels {
    /// <summary>
    /// ActivateSettingsPanel has no case for MENU, HIGHSCORE or MAPSELECT, so passing them changes
    /// nothing except stopping a running animation.
    /// </summary>
    MENU,
    HIGHSCORE,
    MAPSELECT,
    GameSettingsPanel,
    SigninSettingsPanel,
    None
}

public class SettingsPanel : MonoBehaviour {

    // reference to the ui manager in the select level scene
    public LevelSelectUIManager levelSelectUIManager;

    public GameObject gameSettingsPanel;

    public GameObject signinSettingsPanel;

    /// <summary>
    /// At most one of the two flags is true; each tracks whether the next button press should open
    /// or close its panel.
    /// </summary>
    private bool isGameSettingsMenuActive;

    private bool isLoginSettingsMenuActive;

    private Coroutine animatePanelCoroutine;

    // Use this for initialization
    private void Start () {
        // Starts with both panels hidden and both flags cleared.
        ActivateSettingsPanel(SettingPanels.None);
    }

    // Update is called once per frame
    private void Update () {
        
    }

    /// <summary>
    /// A second press on the same button closes the panel instead of reopening it.
    /// </summary>
    public void LoginButtonPressed() {
        if (!isLoginSettingsMenuActive) {
            isLoginSettingsMenuActive = true;
            isGameSettingsMenuActive = false;

            ActivateSettingsPanel(SettingPanels.SigninSettingsPanel);
        } else {
            isLoginSettingsMenuActive = false;
            isGameSettingsMenuActive = false;

            ActivateSettingsPanel(SettingPanels.None);
        }
    }

    public void SettingsButtonPressed() {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        if (levelSelectUIManager != null) {
            // While the gift circle is open, the settings button is ignored so the gift panel is
            // not covered.
            if (levelSelectUIManager.selectedPanel != LevelSelectorUIPanels.GIFTCIRCLE) {
                if (!isGameSettingsMenuActive) {
                    isGameSettingsMenuActive = true;
                    isLoginSettingsMenuActive = false;

                    ActivateSettingsPanel(SettingPanels.GameSettingsPanel);
                } else {
                    isLoginSettingsMenuActive = false;
                    isGameSettingsMenuActive = false;

                    ActivateSettingsPanel(SettingPanels.None);
                }
            }
        } else {
            // A null levelSelectUIManager means there is no level-select UI to check, as in the
            // main menu, so the toggle always applies.
            if (!isGameSettingsMenuActive) {
                isGameSettingsMenuActive = true;
                isLoginSettingsMenuActive = false;

                ActivateSettingsPanel(SettingPanels.GameSettingsPanel);
            } else {
                isLoginSettingsMenuActive = false;
                isGameSettingsMenuActive = false;

                ActivateSettingsPanel(SettingPanels.None);
            }
        }
    }

    public void ActivateSettingsPanel(SettingPanels currPanel) {
        // Stopping the previous animation keeps two coroutines from tweening the same scale at
        // once.
        if (animatePanelCoroutine != null)
            StopCoroutine(animatePanelCoroutine);

        switch (currPanel) {
            case SettingPanels.GameSettingsPanel:
                if (levelSelectUIManager != null) {
                    // Opening a settings panel closes whatever level-select panel is open.
                    levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
                }

                gameSettingsPanel.SetActive(true);
                signinSettingsPanel.SetActive(false);

                // The handle is kept so a later switch can stop this animation.
                animatePanelCoroutine = StartCoroutine(AnimatePanel(gameSettingsPanel));
                break;

            case SettingPanels.SigninSettingsPanel:
                if (levelSelectUIManager != null) {
                    levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
                }

                gameSettingsPanel.SetActive(false);
                signinSettingsPanel.SetActive(true);

                // Make sure to click on the SignIn tab when making the SignIn panel active
                signinSettingsPanel.GetComponent<SigninSettings>().SignInButtonPressed();

                animatePanelCoroutine = StartCoroutine(AnimatePanel(signinSettingsPanel));
                break;

            case SettingPanels.None:
                if (animatePanelCoroutine != null)
                    StopCoroutine(animatePanelCoroutine);
                if (levelSelectUIManager != null) {
                    levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
                }
                gameSettingsPanel.SetActive(false);
                signinSettingsPanel.SetActive(false);
                // Clearing both flags here keeps the toggles in step even when the panel is closed
                // from elsewhere, such as SigninSettings.DeactivataPanel.
                isLoginSettingsMenuActive = false;
                isGameSettingsMenuActive = false;
                break;
        }
    }

    private IEnumerator AnimatePanel(GameObject panel) {
        // Pops the first child from 0 to 1.25 and settles it at 1, taking 0.3 s in total.
        panel.transform.GetChild(0).localScale = Vector3.zero;
        panel.transform.GetChild(0).DOScale(1.25f, 0.15f);
        yield return new WaitForSeconds(.15f);
        panel.transform.GetChild(0).DOScale(1f, 0.15f);
        yield return new WaitForSeconds(.15f);
    }
}
