using UnityEngine;
using Store;

// The store's product ids.
public enum Items
{
    pack_1,
    pack_2,
    pack_7,
    pack_8
}

// Singleton in front of the billing store: starts purchases, answers prices and owned one-off packs,
// and grants what a confirmed purchase buys (the matching MarketItems gem package) to GameConstants.
public class StanCustomInAppManager : MonoBehaviour {

    public static StanCustomInAppManager Instance;

    // A restore hands back owned one-off packs: their lasting effects, not their gems again.
    private bool isRestoring;

    void Awake () {
        if (Instance == null) {
            Instance = this;
            BillingStore.PurchaseSucceeded += OnPurchaseSucceeded;
            BillingStore.PurchaseFailed += OnPurchaseFailed;
        }
        else {
            Destroy (gameObject);
        }
    }

    void OnDestroy () {
        if (Instance == this) {
            BillingStore.PurchaseSucceeded -= OnPurchaseSucceeded;
            BillingStore.PurchaseFailed -= OnPurchaseFailed;
            Instance = null;
        }
    }

    public void PurchaseItem (string id) {
        BillingStore.Purchase (id);
    }

    public string CheckItemPrice (string id) {
        return BillingStore.Price (id);
    }

    public bool CheckIfProductIsPurchased (string id) {
        return BillingStore.IsOwned (id);
    }

    public void RestorePuchases () {
        isRestoring = true;
        BillingStore.Restore ();
        isRestoring = false;
    }

    // Packs 1 and 2 are the first two gem packages; the one-off packs 7 and 8 are the two that
    // also remove the ads.
    private MarketItems.MarketItemIndex GetMarketItem (string id) {
        switch (id) {
            case "pack_1":
                return MarketItems.Instance.gemPackage1Index;
            case "pack_2":
                return MarketItems.Instance.gemPackage2Index;
            case "pack_7":
                return MarketItems.Instance.gemPackage5Index;
            case "pack_8":
                return MarketItems.Instance.gemPackage6Index;
        }
        return null;
    }

    private void OnPurchaseSucceeded (string id) {
        MarketItems.MarketItemIndex item = GetMarketItem (id);
        if (item == null) {
            Debug.Log ("Unknown product purchased: " + id);
            return;
        }

        if (!isRestoring) {
            GameConstants.Instance.CurrentGem += item.GemQuantity;
        }
        if (item.IsUnlimitedLives) {
            GameConstants.Instance.isUnlimitedLivesPurchased = true;
        }
        if (item.IsNoAds) {
            GameConstants.Instance.isNoAdsPurchased = true;
        }
        Debug.Log ("Purchase succeeded: " + id);
        StartCoroutine (GameConstants.Instance.SetUserData (false));
    }

    private void OnPurchaseFailed (string id) {
        Debug.Log ("Purchase failed: " + id);
    }
}
