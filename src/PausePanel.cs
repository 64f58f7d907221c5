/*
 * Keeps the pause panel's music and sound checkboxes and its life display current. The checkboxes
 * sync on enable and after each toggle, while the life count and refill countdown are rewritten
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour {

    //Pause Buttons Manager script

    public Text pausePanelCurrentLifeInfoText;
    public Text pausePanelCurrentLifeText;
    public Sprite checkBoxSelected;
    public Sprite checkBoxUnSelected;
    public Image musicConditionImage;
    public Image soundConditionImage;
    private string minutes;
    private string seconds;

    // Use this for initialization
    void OnEnable () {
        CheckMuteConditions();
    }
	
	// Update is called once per frame
	void Update () {
        CheckRemainingLife();
    }

    /// <summary>
    /// Toggles first and then reads the new state; a condition of 1 shows the unselected box, any
    /// other value the selected one.
    /// </summary>
    public void MuteMusicButtonPressed(){
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        SoundManager.Instance.ChangeMusicMuteCondition();
        if (SoundManager.Instance.CheckMusicMuteCondition() == 1){
            musicConditionImage.sprite = checkBoxUnSelected;
        }
        else{
            musicConditionImage.sprite = checkBoxSelected;
        }
    }

    public void MuteSoundButtonPressed(){
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        SoundManager.Instance.ChangeSoundMuteCondition();
        if (SoundManager.Instance.CheckSoundMuteCondition() == 1){
            soundConditionImage.sprite = checkBoxUnSelected;
        }
        else{
            soundConditionImage.sprite = checkBoxSelected;
        }
    }

    /// <summary>
    /// At or above max lives the info text shows the localized FULL string; otherwise it shows the
    /// time until the next life.
    /// </summary>
    public void CheckRemainingLife(){
        if (GameConstants.Instance.CurrentLife >= GameConstants.Instance.MaxLife){
            pausePanelCurrentLifeInfoText.text = LanguageLocalization.Instance.ConvertText("FULL");
        }
        else{
            DecreaseTime();
        }
        pausePanelCurrentLifeText.text = GameConstants.Instance.CurrentLife.ToString();
    }

    /// <summary>
    /// Splits the remaining time into minutes and seconds with /60 and %60; seconds below 10 get a
    /// leading zero so the text reads as m:ss.
    /// </summary>
    void DecreaseTime(){
        minutes = (GameConstants.Instance.remaininTimeToIncreaseLife / 60).ToString();
        if((GameConstants.Instance.remaininTimeToIncreaseLife % 60) < 10){
            seconds = "0"+(GameConstants.Instance.remaininTimeToIncreaseLife % 60).ToString();
        }
        else{
            seconds = (GameConstants.Instance.remaininTimeToIncreaseLife % 60).ToString();
        }
        pausePanelCurrentLifeInfoText.text = minutes+ ":"+ seconds;
    }

    /// <summary>
    /// Applies the same mapping as the toggle handlers to both boxes when the panel opens.
    /// </summary>
    void CheckMuteConditions(){
        if (SoundManager.Instance.CheckMusicMuteCondition() == 1){
            musicConditionImage.sprite = checkBoxUnSelected;
        }
        else{
            musicConditionImage.sprite = checkBoxSelected;
        }
        if (SoundManager.Instance.CheckSoundMuteCondition() == 1){
            soundConditionImage.sprite = checkBoxUnSelected;
        }
        else{
            soundConditionImage.sprite = checkBoxSelected;
        }
    }

}
