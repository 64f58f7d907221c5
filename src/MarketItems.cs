/*
 * Keeps the shop's prices and bundle contents as a scene singleton: the first MarketItems to wake
 * becomes Instance and later copies destroy their GameObject. Prices are plain ints, while each
 * bundle is a MarketItemIndex listing the gems, fire ammo, fireballs and slow-downs it grants plus
 * unlimited-lives and no-ads flags.
 */
using UnityEngine;

public class MarketItems : MonoBehaviour {

    public static MarketItems Instance;

    public int singleFireAmmoPrice = 2;
    public int singleFireBallPrice = 3;
    public int singleSlowDownPrice = 1;
    public int tempUnlimitedLivesPrice = 20;
    public int package1Price = 25;
    /// <summary>
    /// Arguments are gem, fireAmmo, fireBall, slowDown, unlimitedLives, noads; package1 grants 3 of
    /// each of the three consumables and no gems, package2 grants 6 and package3 grants 10.
    /// </summary>
    public MarketItemIndex package1Index = new MarketItemIndex(0, 3, 3, 3, false, false);
    public int package2Price = 50;
    public MarketItemIndex package2Index = new MarketItemIndex(0, 6, 6, 6, false, false);
    public int package3Price = 80;
    public MarketItemIndex package3Index = new MarketItemIndex(0, 10, 10, 10, false, false);

    /// <summary>
    /// Gem packages grant only gems and no consumables; unlimited lives come with the 210-gem
    /// package and up, and no ads with the 750-gem package and up.
    /// </summary>
    public MarketItemIndex gemPackage1Index = new MarketItemIndex(30, 0, 0, 0, false, false);
    public MarketItemIndex gemPackage2Index = new MarketItemIndex(100, 0, 0, 0, false, false);
    public MarketItemIndex gemPackage3Index = new MarketItemIndex(210, 0, 0, 0, true, false);
    public MarketItemIndex gemPackage4Index = new MarketItemIndex(360, 0, 0, 0, true, false);
    public MarketItemIndex gemPackage5Index = new MarketItemIndex(750, 0, 0, 0, true, true);
    public MarketItemIndex gemPackage6Index = new MarketItemIndex(1950, 0, 0, 0, true, true);

    // Use this for initialization
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        
    }

    void InitializeMarketItem()
    {
      
    }

    /// <summary>
    /// Not marked Serializable, so Unity's Inspector neither shows nor saves these fields; the
    /// bundle values always come from the field initializers above, while the int prices can be
    /// overridden in the scene.
    /// </summary>
    public class MarketItemIndex
    {
        public int GemQuantity;
        public int FireAmmoQuantitiy;
        public int FireBallQuantitiy;
        public int SlowDownQuantity;
        public bool IsUnlimitedLives;
        public bool IsNoAds;

        public MarketItemIndex(int gem, int fireAmmo, int fireBall, int slowDown, bool unlimitedLives, bool noads)
        {
            GemQuantity = gem;
            FireAmmoQuantitiy = fireAmmo;
            FireBallQuantitiy = fireBall;
            SlowDownQuantity = slowDown;
            IsUnlimitedLives = unlimitedLives;
            IsNoAds = noads;
        }

    }
}
