/*
 * Runs the life shop panel in either the in-game UI or the level select UI, chosen by whether
 * inGameUIManager is assigned. The first offer gives a life for watching a rewarded video and is
 * dimmed while no video is ready. The second buys a timed unlimited-lives state for gems, or sends
 * the player to the gem shop when gems are short.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeMarketManager : MonoBehaviour {

    //Life Iap and watch ad for life manager

    public InGameUIManager inGameUIManager;
    public LevelSelectUIManager levelSelectUIManager;
    public SelectLevelManager selectLevelManager;
    public Text neededGemToFullLife;
    public CanvasGroup purchaseLifePanelPack1CanvasGroup;

    /// <summary>
    /// Video availability is checked only on enable; a dimmed button stays at half alpha and
    /// non-interactable until the panel is opened again with a video ready.
    /// </summary>
    void OnEnable(){
        if (inGameUIManager != null){
            // In game, readiness is asked of the GameManager's UI manager, not of the assigned
            // field.
            if (!GameManager.Instance.inGameUIManager.IsUnityAdsVideoReady()){
                purchaseLifePanelPack1CanvasGroup.alpha = 0.5f;
                purchaseLifePanelPack1CanvasGroup.GetComponent<Button>().interactable = false;
            }
            else{
                purchaseLifePanelPack1CanvasGroup.alpha = 1;
                purchaseLifePanelPack1CanvasGroup.GetComponent<Button>().interactable = true;
            }
        }
        else{
            if (!levelSelectUIManager.IsUnityAdsVideoReady()){
                purchaseLifePanelPack1CanvasGroup.alpha = 0.5f;
                purchaseLifePanelPack1CanvasGroup.GetComponent<Button>().interactable = false;
            }
            else{
                purchaseLifePanelPack1CanvasGroup.alpha = 1;
                purchaseLifePanelPack1CanvasGroup.GetComponent<Button>().interactable = true;
            }
        }
        neededGemToFullLife.text = MarketItems.Instance.tempUnlimitedLivesPrice.ToString();
    }

    public void PurchaseLifeElementsButton(GameObject button){
        Debug.Log("Im here");
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        switch (button.name)
        {
            case "Pack1Button":
            Debug.Log("Pack1 selected");
            Debug.Log("Puchase Life Pack 1: Watch A video for extra life");
            // The LIFE gift type is recorded before the rewarded ad starts; in level select it
            // goes to selectLevelManager rather than to the UI manager.
            if (inGameUIManager != null){
                inGameUIManager.currentGiftType = GiftType.LIFE;
                inGameUIManager.ShowRewardedAd();
            }
            else if (levelSelectUIManager != null){
                selectLevelManager.currentGiftType = GiftType.LIFE;
                levelSelectUIManager.ShowRewardedAd();
            }
            break;

            case "Pack2Button":
            Debug.Log("Puchase Life Pack 2: Purchase Life With Gems or Activate pruchase gem panel");
            // The offer is affordable when its price is at or below the gem count: with a price of
            // 50, a player with 50 gems buys it and is left with 0, while 40 gems opens the gem
            // shop instead. A purchase fills lives to max, deducts the gems and starts the
            // unlimited-lives timer.
            if (MarketItems.Instance.tempUnlimitedLivesPrice <= GameConstants.Instance.CurrentGem){
                GameConstants.Instance.CurrentLife = GameConstants.Instance.MaxLife;
                GameConstants.Instance.CurrentGem -= MarketItems.Instance.tempUnlimitedLivesPrice;
                GameConstants.Instance.SetTemporaryUnlimitedLivesTime();
                if (inGameUIManager != null){
                    inGameUIManager.ActivateInGamePanel(InGamePanels.START);
                }
                else{
                    levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.NONE);
                }
            }
            else{
                if (inGameUIManager != null){
                    // The panel open now is saved as previousPanel before switching to the gem
                    // shop.
                    inGameUIManager.previousPanel = inGameUIManager.currentPanel;
                    inGameUIManager.ActivateInGamePanel(InGamePanels.PURCHASEGEM);
                }
                else if (levelSelectUIManager != null){
                    levelSelectUIManager.ActivatePanel(LevelSelectorUIPanels.PURCHASEGEM);
                }
            }
            break;
        }
    }

}
