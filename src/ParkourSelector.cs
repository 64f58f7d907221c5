/*
 * Drives a slide-up panel of extra level buttons. It records the panel's height and rest position
 * on enable, starts closed, and opens by sliding up three quarters of its height. Three buttons
 * unlock in steps from the saved completion of levels 60, 90 and 120. Pressing one plays the cloud
 * transition before loading the scene named after the button.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ParkourSelector : MonoBehaviour
{
    public LevelSelectUIManager levelSelectUIManager;
    public RectTransform parkoursTransform;
    public Button thisButton;

    public Text level2RequiredText;
    public Text level3RequiredText;
    public Text level4RequiredText;

    public GameObject level2Text;
    public GameObject level3Text;
    public GameObject level4Text;

    public GameObject level2Lock;
    public GameObject level3Lock;
    public GameObject level4Lock;

    public Button level2Button;
    public Button level3Button;
    public Button level4Button;

    public GameObject panelParent;

    float parkourPanelHeight;
    float parkourStartingY;

    private void OnEnable()
    {
        // Captured on enable, which runs before Start, so the ClosePanel call in Start tweens back
        // to this captured position.
        parkourPanelHeight = parkoursTransform.rect.size.y;
        parkourStartingY = parkoursTransform.anchoredPosition.y;
    }
    void Start()
    {

        CheckParkourLevelsUnlockedUnlocked();

        // Labels the unlock levels 60, 90 and 120, matching the save keys checked in
        // CheckParkourLevelsUnlockedUnlocked.
        level2RequiredText.text = LanguageLocalization.Instance.ConvertText("Level") + " " + 60;
        level3RequiredText.text = LanguageLocalization.Instance.ConvertText("Level") + " " + 90;
        level4RequiredText.text = LanguageLocalization.Instance.ConvertText("Level") + " " + 120;

        ClosePanel();

    }

    public void ClosePanel()
    {
        StartCoroutine(ClosePanelProcess());
    }
    public void OpenPanel()
    {



        StartCoroutine(OpenPanelProcess());
    }
    public IEnumerator ClosePanelProcess()
    {
        parkoursTransform.DOAnchorPosY(parkourStartingY, 0.1f);
        yield return new WaitForSeconds(0.1f);
    }
    public IEnumerator OpenPanelProcess()
    {
        // For example, a panel 400 units tall resting at y = -300 slides to y = 0 over 0.1 s.
        parkoursTransform.DOAnchorPosY(parkourStartingY + (parkourPanelHeight * 0.75f), 0.1f);
        yield return new WaitForSeconds(0.1f);

    }

    public void PlayButtonPressed(Button button)
    {

        // The button's GameObject name must equal a scene name, since EnterLevel passes it
        // straight to LoadScene.
        StartCoroutine(EnterLevel(button.gameObject.name));
    }

    IEnumerator EnterLevel(string levelName)
    {
        CloudTransaction.Instance.SetCloudParentPos();
        CloudTransaction.Instance.AnimateClouds(true);
        // Waits the cloud animation's own duration, so the scene loads only after that animation
        // has run.
        yield return new WaitForSeconds(CloudTransaction.Instance.animTime);
        SceneManager.LoadScene(levelName);
    }

    public void CheckParkourLevelsUnlockedUnlocked()
    {
        // Checks from the highest requirement down, so the first match decides. Completing level
        // 120 unlocks all three buttons, 90 the first two, 60 only the first, and none leaves all
        // locked. Each unlocked button hides its lock, becomes clickable and shows its text.
        if (PlayerPrefs.GetInt("IsLevel120Completed") > 0)
        {
            level2Lock.SetActive(false);
            level3Lock.SetActive(false);
            level4Lock.SetActive(false);

            level2Button.interactable = true;
            level3Button.interactable = true;
            level4Button.interactable = true;

            level2Text.SetActive(true);
            level3Text.SetActive(true);
            level4Text.SetActive(true);
        }
        else if (PlayerPrefs.GetInt("IsLevel90Completed") > 0)
        {
            level2Lock.SetActive(false);
            level3Lock.SetActive(false);
            level4Lock.SetActive(true);

            level2Button.interactable = true;
            level3Button.interactable = true;
            level4Button.interactable = false;

            level2Text.SetActive(true);
            level3Text.SetActive(true);
            level4Text.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("IsLevel60Completed") > 0)
        {
            level2Lock.SetActive(false);
            level3Lock.SetActive(true);
            level4Lock.SetActive(true);

            level2Button.interactable = true;
            level3Button.interactable = false;
            level4Button.interactable = false;

            level2Text.SetActive(true);
            level3Text.SetActive(false);
            level4Text.SetActive(false);
        }
        else
        {
            level2Lock.SetActive(true);
            level3Lock.SetActive(true);
            level4Lock.SetActive(true);

            level2Button.interactable = false;
            level3Button.interactable = false;
            level4Button.interactable = false;

            level2Text.SetActive(false);
            level3Text.SetActive(false);
            level4Text.SetActive(false);
        }
    }
}
