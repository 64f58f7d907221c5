/*
 * Shows the rate-us prompt with a looping frame animation loaded from Resources and a button that
 * pulses once a second. Pressing the button opens the store page, records the game as rated in
 * PlayerPrefs and dismisses the warning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RateUsPanel : MonoBehaviour {

    public LevelSelectUIManager levelSelectUIManager;
    public Sprite[] animSprites;
    public Image animImage;
    public GameObject rateUsButton;
    private int currentSprite;
    private int spriteCount;

	// Use this for initialization
	void Start () {
		
	}

    void OnEnable(){
        animSprites = Resources.LoadAll<Sprite>("Animations/LivesEnd/");
        spriteCount = animSprites.Length;
        StartCoroutine(PlayAnim());
        StartCoroutine(RateUsButtonAnim());
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void RateUsButtonPressed(){
        Application.OpenURL("market://details?id=com.example.brickgame");
        PlayerPrefs.SetInt(GameConstantPlayerPrefs.ISRATED.ToString(), 1);
        levelSelectUIManager.ConfirmWarning();
    }

    /// <summary>
    /// Shows each sprite for 0.075 s; after the last it waits 4 s, resets to the first and starts a
    /// fresh copy of itself, then breaks so only one loop runs. currentSprite is not reset on
    /// enable, and with no sprites loaded the loop never runs.
    /// </summary>
    public IEnumerator PlayAnim(){
        while (currentSprite < spriteCount)
        {
            animImage.sprite = animSprites[currentSprite];
                currentSprite++;
                if (currentSprite >= spriteCount){
                    yield return new WaitForSeconds(4f);
                    currentSprite = 0;
                    StartCoroutine(PlayAnim());
                break;
                }
            yield return new WaitForSeconds(0.075f);
        }
    }

    /// <summary>
    /// Loops until the object is disabled, which stops its coroutines.
    /// </summary>
    public IEnumerator RateUsButtonAnim(){
        while (true){
            rateUsButton.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0.15f), 1f, 3, 1);
            yield return new WaitForSeconds(1f);
        }
    }
}
