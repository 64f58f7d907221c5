/*
 * Drives the gem shop panel. On start it fills price labels from the in-app purchase manager, and
 * fills gem counts for packs 1 and 2 from MarketItems. Each time the panel is enabled, it
 * refreshes which of packs 7 and 8 are already owned and hides the restore-purchase button.
 * Purchase buttons pass themselves in and are routed by object name to a store item id.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemMarketManager : MonoBehaviour {

    public InGameUIManager inGameUIManager;
    public LevelSelectUIManager levelSelectUIManager;
    public GameObject restorePurchaseButton;
    public Text gemPack1PriceText;
    public Text gemPack1QuantityText;
    public Text gemPack2PriceText;
    public Text gemPack2QuantityText;
    public Text gemPack7PriceText;
    public Text gemPack8PriceText;
    public Button pack7Button;
    public Button pack8Button;
    public Button pack7MiniButton;
    public Button pack8MiniButton;
    public GameObject pack7PurchasedImage;
    public GameObject pack8PurchasedImage;
    // Use this for initialization
    void Start () {
        SetGemMarketPricesTexts();
    }

    void OnEnable(){
        CheckPurchasedItems();
        restorePurchaseButton.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void RestorePuchases(){
        StanCustomInAppManager.Instance.RestorePuchases();
    }

    /// <summary>
    /// The store id is the Items enum name as text, so a button object's name must match one of the
    /// four cases exactly; any other name only plays the click sound.
    /// </summary>
    public void PurchaseGemElementsButton(GameObject button){
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        switch (button.name)
        {
            case "Pack1Button":
            Debug.Log("Puchase Gem Pack 1");
            StanCustomInAppManager.Instance.PurchaseItem(Items.pack_1.ToString());
            break;
            case "Pack2Button":
            Debug.Log("Puchase Gem Pack 2");
            StanCustomInAppManager.Instance.PurchaseItem(Items.pack_2.ToString());
            break;
            case "Pack7Button":
            Debug.Log("Puchase Gem Pack 7");
            StanCustomInAppManager.Instance.PurchaseItem(Items.pack_7.ToString());
            break;
            case "Pack8Button":
            Debug.Log("Puchase Gem Pack 8");
            StanCustomInAppManager.Instance.PurchaseItem(Items.pack_8.ToString());
            break;
        }
    }

    /// <summary>
    /// Runs once in Start, so later price changes are not shown while this object lives. Packs 7
    /// and 8 get a price but no quantity label.
    /// </summary>
    void SetGemMarketPricesTexts(){
        Debug.Log("We will Recieve Prices Later");
        gemPack1PriceText.text = StanCustomInAppManager.Instance.CheckItemPrice(Items.pack_1.ToString());
        gemPack1QuantityText.text = MarketItems.Instance.gemPackage1Index.GemQuantity.ToString();
        gemPack2PriceText.text = StanCustomInAppManager.Instance.CheckItemPrice(Items.pack_2.ToString());
        gemPack2QuantityText.text = MarketItems.Instance.gemPackage2Index.GemQuantity.ToString();
        gemPack7PriceText.text = StanCustomInAppManager.Instance.CheckItemPrice(Items.pack_7.ToString());
        gemPack8PriceText.text = StanCustomInAppManager.Instance.CheckItemPrice(Items.pack_8.ToString());
    }

    /// <summary>
    /// Everything is reset to buyable first, so a pack that is not reported as purchased stays
    /// usable. Each owned pack then has both its full and mini buttons disabled and its purchased
    /// badge shown.
    /// </summary>
    void CheckPurchasedItems(){
        pack7PurchasedImage.SetActive(false);
        pack8PurchasedImage.SetActive(false);
        pack7Button.interactable = true;
        pack8Button.interactable = true;
        pack7MiniButton.interactable = true;
        pack8MiniButton.interactable = true;
        if(StanCustomInAppManager.Instance.CheckIfProductIsPurchased(Items.pack_7.ToString())){
            pack7Button.interactable = false;
            pack7MiniButton.interactable = false;
            pack7PurchasedImage.SetActive(true);
        }
        if(StanCustomInAppManager.Instance.CheckIfProductIsPurchased(Items.pack_8.ToString())){
            pack8Button.interactable = false;
            pack8MiniButton.interactable = false;
            pack8PurchasedImage.SetActive(true);
        }
    }

}
