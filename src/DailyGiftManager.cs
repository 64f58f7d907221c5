/*
 * Rolls a random daily gift and hands it to the level-select flow. RandomizedGift draws a number
 * from 0 to 99, picks a gift band, and writes the matching sprite to selectLevelUIManager's gift
 * image and the matching GiftType to selectLevelManager. It then calls ExecuteGainedGift and hides
 * its own GameObject, so each activation yields exactly one gift.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyGiftManager : MonoBehaviour {

    public Sprite fireBall;

    public Sprite fireAmmo;

    public Sprite slowDown;

    public Sprite singleGem;

    public Sprite tripleGem;

    public Sprite multipleGem;

    public Sprite package;

    public Sprite life;

    private float randomGiftNumb;

    public SelectLevelManager selectLevelManager;

    public LevelSelectUIManager selectLevelUIManager;

    // Use this for initialization
    private void Start () {
	}

    public void RandomizedGift() {
        // The int overload of Random.Range excludes the upper bound, so the value is a whole
        // number from 0 to 99. The bands below give fireball, fire ammo, slow down and single gem
        // 20% each, triple gem 7% (80–86), multiple gem 8% (87–94) and package 5% (95–99).
        randomGiftNumb = UnityEngine.Random.Range(0, 100);
        // gain fireBall
        if (randomGiftNumb < 20) {
            selectLevelUIManager.gainedGiftImage.sprite = fireBall;
            selectLevelManager.currentGiftType = GiftType.FIREBALL;
        }
        // gain fireAmmo
        else if (randomGiftNumb < 40) {
            selectLevelUIManager.gainedGiftImage.sprite = fireAmmo;
            selectLevelManager.currentGiftType = GiftType.FIREAMMO;
        }
        // gain slowDown
        else if (randomGiftNumb < 60) {
            selectLevelUIManager.gainedGiftImage.sprite = slowDown;
            selectLevelManager.currentGiftType = GiftType.SLOWDOWN;
        }
        // gain gem
        else if (randomGiftNumb < 80) {
            selectLevelUIManager.gainedGiftImage.sprite = singleGem;
            selectLevelManager.currentGiftType = GiftType.GEM;
        }
        // gain tripleGem
        else if (randomGiftNumb < 87) {
            selectLevelUIManager.gainedGiftImage.sprite = tripleGem;
            selectLevelManager.currentGiftType = GiftType.TRIPLEGEM;
        }
        // gain multipleGem
        else if (randomGiftNumb < 95) {
            selectLevelUIManager.gainedGiftImage.sprite = multipleGem;
            selectLevelManager.currentGiftType = GiftType.MULTIPLEGEM;
        } else {
            selectLevelUIManager.gainedGiftImage.sprite = package;
            selectLevelManager.currentGiftType = GiftType.PACKAGE;
        }

        // currentGiftType must already be set when this runs, because it is the only gift
        // information passed to the manager.
        selectLevelManager.ExecuteGainedGift(true);

        // Hiding this object ends the roll, so another gift needs it to be activated again.
        gameObject.SetActive(false);
    }
}
