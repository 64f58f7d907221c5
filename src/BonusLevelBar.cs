/*
 * Drives a bonus-level progress bar from GameManager scores. Shortly after start it measures the
 * bar height, then puts the third star marker a full bar length above the first and the second at
 * the medium-to-hard target ratio. Each frame the fill and a sparkle marker then follow the bonus
 * score divided by the hard target.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusLevelBar : MonoBehaviour
{

    public RectTransform bonusBar;

    public Image bonusBarImage;

    public GameObject bonusBarSparkle;

    private float decreaseRate;

    public GameObject star1Limit, star2Limit, star3Limit;

    private float bonusBarLenght;
    // Use this for initialization
    void Start()
    {
        Invoke("PlaceStarLimitImagesToScorePanel", 0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        DecreaseBonusBar();
    }

    private void DecreaseBonusBar()
    {
        bonusBarImage.fillAmount = GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel * 1.0f / GameManager.Instance.currentLevelHardTime;

        // Until the delayed placement runs, bonusBarLenght is 0 and the sparkle stays on star 1.
        // For example, score 30, hard target 60 and height 400 put it 200 above star 1, clamped to
        // 0..400.
        bonusBarSparkle.transform.localPosition = star1Limit.transform.localPosition
            + new Vector3(0, Mathf.Clamp((GameManager.Instance.bonusLevelManager.currentScoreOfBonusLevel * bonusBarLenght / (GameManager.Instance.currentLevelHardTime * 1.0f)), 0, bonusBarLenght), 0);
    }

    private void PlaceStarLimitImagesToScorePanel()
    {
        decreaseRate = 1.0f / GameManager.Instance.currentLevelLowTime;

        bonusBarLenght = bonusBar.rect.height;
        star3Limit.transform.localPosition = star1Limit.transform.localPosition
            + new Vector3(0, GameManager.Instance.currentLevelHardTime * bonusBarLenght / (GameManager.Instance.currentLevelHardTime * 1.0f), 0);

        star2Limit.transform.localPosition = star1Limit.transform.localPosition
            + new Vector3(0, GameManager.Instance.currentLevelMediumTime * bonusBarLenght / (GameManager.Instance.currentLevelHardTime * 1.0f), 0);
    }
}
