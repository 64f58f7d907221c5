/*
 * Drives the in-level score bar: after a short delay it places the star threshold markers along
 * the bar, then every frame drains the bar as the level clock rises.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreBarPanel : MonoBehaviour {

    public RectTransform bonusBar;
    public Image bonusBarImage;
    public GameObject bonusBarSparkle;
    private float decreaseRate;
    public GameObject star1Limit;
    public GameObject star2Limit;
    public GameObject star3Limit;
    private float bonusBarLenght;
    private int bonusLevelTime;

    // Use this for initialization
    void Start () {
        // Delayed by 0.1 s; until it runs, decreaseRate and bonusBarLenght stay zero.
        Invoke("PlaceStarLimitImagesToScorePanel", 0.1f);
    }
	
	// Update is called once per frame
	void Update () {
        DecreaseBonusBar();
    }

    void DecreaseBonusBar(){
        if(GameManager.Instance.isBonusLevel){
            // Bonus levels drain over the bonus time: with a bonus time of 60 and 15 elapsed, the
            // fill is 45/60 = 0.75.
            bonusBarImage.fillAmount = (bonusLevelTime - GameManager.Instance.currentLevelEndTime*1f)/bonusLevelTime;
        }
        else{
            // Normal levels empty the bar when the time reaches the low target, and the sparkle
            // moves from the top of the bar down to star1's marker at the same rate.
            bonusBarImage.fillAmount = 1-(GameManager.Instance.currentLevelEndTime*decreaseRate);
            bonusBarSparkle.transform.localPosition = star1Limit.transform.localPosition+new Vector3(0,
                                                bonusBarLenght , 0)-new Vector3(0, GameManager.Instance.currentLevelEndTime*bonusBarLenght/(GameManager.Instance.currentLevelLowTime* 1f), 0);
        }

    }

    void PlaceStarLimitImagesToScorePanel(){
        if(GameManager.Instance.isBonusLevel){
            bonusLevelTime = GameManager.Instance.GetBonusLevelTime();
            star1Limit.SetActive(false);
            star3Limit.SetActive(false);
            star2Limit.SetActive(false);
            bonusBarSparkle.SetActive(false);
        }
        else{
        decreaseRate = 1f/GameManager.Instance.currentLevelLowTime;

        bonusBarLenght = bonusBar.rect.height;
        // Each marker sits below the top of the bar by its time's share of the low target. With
        // bar height 400 and low target 60, a hard time of 30 puts star3 200 units above star1,
        // and a medium time of 45 puts star2 100 units above it.
        star3Limit.transform.localPosition = star1Limit.transform.localPosition+new Vector3(0,
                                                bonusBarLenght , 0)-new Vector3(0, GameManager.Instance.currentLevelHardTime*bonusBarLenght/(GameManager.Instance.currentLevelLowTime* 1f), 0);
        star2Limit.transform.localPosition = star1Limit.transform.localPosition+new Vector3(0,
                                                bonusBarLenght , 0)-new Vector3(0, GameManager.Instance.currentLevelMediumTime*bonusBarLenght/(GameManager.Instance.currentLevelLowTime* 1f), 0);
        }
    }
}
