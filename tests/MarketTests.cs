/*
 * Checks the gem store paid with money, the spell and life markets paid with gems, rewarded videos
 * and interstitials, using the level map or level 12 through World commands. Saved builds a fresh
 * world with a fixed number of gems and lives and marks today's gift and rate check as done. Map
 * and Level then always load MainMenu before their target scene. BillingStore.SetPaid decides
 * which product a purchase completes. AdStandIn.Ready and AdStandIn.Result decide whether a video
 * is offered and how it ends.
 */
using System;
using System.Linq;
using Store;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The gem, spell and life markets, rewarded videos and interstitials.
public class MarketTests
{
    /// <summary>
    /// Shorthand for the player-state singleton that the markets change.
    /// </summary>
    static GameConstants Player => GameConstants.Instance;

    // A fresh world whose player has these gems and lives and has had today's gift and rate-us check.
    static void Saved(int gems, int lives)
    {
        World.New();
        // Both days are stored as yyyyMMdd text, and today's value marks each as already done.
        string today = DateTime.Now.ToString("yyyyMMdd");
        PlayerPrefs.SetString("LastGiftDay", today);
        PlayerPrefs.SetString("LastRateUsDay", today);
        PlayerPrefs.SetInt("CurrentGem", gems);
        PlayerPrefs.SetInt("CurrentLife", lives);
    }

    /// <summary>
    /// The defaults are no gems and 5 lives, the full count that the life tests refill to.
    /// </summary>
    static void Map(int gems = 0, int lives = 5)
    {
        Saved(gems, lives);
        World.Run("scene MainMenu", "scene SelectLevelScene", "frames 2");
    }

    // Level 12 after its starting animation, the spell selection open.
    static void Level(int gems = 0, int lives = 5)
    {
        Saved(gems, lives);
        // "level 12" picks the level before Act1 loads. Seventy frames let the starting animation
        // finish, so the spell selection is open.
        World.Run("scene MainMenu", "level 12", "scene Act1", "frames 70");
    }

    /// <summary>
    /// Twenty frames let the gem panel finish opening.
    /// </summary>
    static void OpenGemMarket() => World.Run("call LevelSelectUIManager.PurchaseGemPanelButton", "frames 20");

    [Fact]
    public void AnUnpaidPurchaseGrantsNothing()
    {
        Map();
        OpenGemMarket();
        // The panel shows each pack's price and quantity, for example 30 gems for $0.99 for pack
        // 1.
        Assert.Equal(new[] { "$0.99", "30", "$4.99", "100", "$2.99", "$9.99" },
            new[] { "gemPack1PriceText", "gemPack1QuantityText", "gemPack2PriceText", "gemPack2QuantityText", "gemPack7PriceText", "gemPack8PriceText" }
                .Select(t => World.Get<Text>("GemMarketManager." + t).text));
        // Without SetPaid every purchase fails. The log names pack_8, the last one tried.
        foreach (string pack in new[] { "1", "2", "7", "8" })
            World.Run("call GemMarketManager.PurchaseGemElementsButton Pack" + pack + "Button");
        // Closing and reopening the gem panel rebuilds the buttons, so their interactable state
        // matches the current purchases.
        World.Run("frames 2", "call LevelSelectUIManager.ActivatePanel NONE", "call LevelSelectUIManager.PurchaseGemPanelButton");
        Assert.True(World.Logged("Purchase failed: pack_8"));
        Assert.Equal(0, Player.CurrentGem);
        Assert.False(Player.isUnlimitedLivesPurchased || Player.isNoAdsPurchased);
        // Nothing was granted: no gems, no unlimited lives and no no-ads, so pack 7 is still
        // buyable.
        Assert.True(World.Get<Button>("Pack7Button").interactable);
        World.NoErrors();
    }

    [Theory]
    [InlineData("1", 30, false, false)]
    [InlineData("2", 100, false, false)]
    [InlineData("7", 750, true, true)]
    [InlineData("8", 1950, true, true)]
    public void APaidPackGrantsItsGemsLivesAndNoAdsAndAOneOffPackShowsAsOwned(string pack, int gems, bool lasting, bool owned)
    {
        Map();
        OpenGemMarket();
        // Calling SetPaid before the press makes that product's purchase succeed.
        BillingStore.SetPaid("pack_" + pack);
        World.Run("call GemMarketManager.PurchaseGemElementsButton Pack" + pack + "Button", "frames 2",
            "call LevelSelectUIManager.ActivatePanel NONE", "call LevelSelectUIManager.PurchaseGemPanelButton");
        Assert.Equal(gems, Player.CurrentGem);
        Assert.Equal(gems, PlayerPrefs.GetInt("CurrentGem"));
        // Packs 7 and 8 also grant unlimited lives and no ads, saved as IsNoAdsPurchased = 1.
        // Packs 1 and 2 give gems only.
        Assert.Equal(lasting, Player.isUnlimitedLivesPurchased && Player.isNoAdsPurchased);
        Assert.Equal(lasting ? 1 : 0, PlayerPrefs.GetInt("IsNoAdsPurchased"));
        // For packs 1 and 2 the pack 7 button is checked, and it stays interactable. Packs 7 and 8
        // each disable their own button as owned.
        Assert.Equal(!owned, World.Get<Button>("Pack" + (pack == "8" ? "8" : "7") + "Button").interactable);
        World.NoErrors();
    }

    // A restore hands back what an owned one-off pack lasts with, not its gems again.
    [Fact]
    public void RestoreGivesBackTheOneOffPacks()
    {
        Map();
        OpenGemMarket();
        BillingStore.SetPaid("pack_8");
        World.Run("call GemMarketManager.PurchaseGemElementsButton Pack8Button", "frames 2");
        // Clearing both flags in memory gives the restore something to hand back. The gems must
        // stay at 1950, not double to 3900.
        Player.isNoAdsPurchased = Player.isUnlimitedLivesPurchased = false;
        World.Run("call LevelSelectUIManager.PurchaseGemPanelButton", "call GemMarketManager.RestorePuchases", "frames 2");
        Assert.True(Player.isNoAdsPurchased && Player.isUnlimitedLivesPurchased);
        Assert.Equal(1950, Player.CurrentGem);
        World.NoErrors();
    }

    [Theory]
    [InlineData("Pack1Button", 25, 3)]
    [InlineData("Pack2Button", 50, 6)]
    [InlineData("Pack3Button", 80, 10)]
    public void ASpellPackTakesItsGemsAndAddsEachSpell(string pack, int price, int spells)
    {
        Map(100);
        World.Run("call LevelSelectUIManager.MarketPanelButton", "frames 20");
        // pack[4] takes the digit from the button name: "Pack2Button"[4] is '2', which gives
        // pack2Price.
        Assert.Equal(price.ToString(), World.Get<Text>("SpellMarketManager.pack" + pack[4] + "Price").text);
        World.Run("call SpellMarketManager.BuyPackageButtonPressed " + pack, "frames 2");
        // Worked example: with 100 gems, Pack2 at 50 leaves 50 gems, adds 6 of each of the three
        // spells and closes the market.
        Assert.Equal(100 - price, Player.CurrentGem);
        Assert.Equal(new[] { spells, spells, spells }, new[] { Player.FireAmmoInventory, Player.FireBallInventory, Player.SlowDownInventory });
        Assert.Equal((100 - price).ToString(), World.Get<Text>("CurrentGem").text);
        Assert.False(World.Find("MarketPanel").activeSelf);
        World.NoErrors();
    }

    // 2, 3 and 1 gems each, 0 to 25 of each: 25 fire ammo, a fire ball and a slow down for 54.
    [Fact]
    public void TheCustomBundleCostsTwoThreeAndOneGemsEach()
    {
        Map(100);
        World.Run("call LevelSelectUIManager.MarketPanelButton");
        // The 26th press is ignored because fire ammo stops at 25.
        for (int i = 0; i < 26; i++) World.Run("call SpellMarketManager.IncCustomButtonPressed IncFireAmmo");
        // Decreasing slow down from 0 leaves it at 0, so the later increase gives 1.
        World.Run("call SpellMarketManager.IncCustomButtonPressed IncFireBall", "call SpellMarketManager.DecCustomButtonPressed DecSlowDown",
            "call SpellMarketManager.IncCustomButtonPressed IncSlowDown");
        Assert.Equal("54", World.Get<Text>("SpellMarketManager.customPrice").text);
        World.Run("call SpellMarketManager.BuyPackageButtonPressed BuyCustom", "frames 2");
        // 100 minus 54 leaves 46 gems, and the header text shows the same value.
        Assert.Equal(46, Player.CurrentGem);
        Assert.Equal(new[] { 25, 1, 1 }, new[] { Player.FireAmmoInventory, Player.FireBallInventory, Player.SlowDownInventory });
        Assert.Equal("46", World.Get<Text>("CurrentGem").text);
        World.NoErrors();
    }

    // In a level, a spell the player has none of opens the market; a pack there goes back to the spells.
    [Fact]
    public void InALevelASpellWithNoneLeftOpensTheMarket()
    {
        Level(30);
        World.Run("call SpellSelectionPanel.SpellSelected FireAmmo");
        Assert.True(World.Find("MarketPanel").activeSelf);
        // Pack1 costs 25 of the 30 gems, leaving 5. It gives 3 fire ammo and returns to the spell
        // selection, where the new count is shown.
        World.Run("call SpellMarketManager.BuyPackageButtonPressed Pack1Button", "frames 20");
        Assert.Equal(5, Player.CurrentGem);
        Assert.True(World.Find("SpellSelectionPanel").activeSelf);
        Assert.Equal("3", World.Get<Text>("FireAmmoCount").text);
        World.NoErrors();
    }

    // Full lives for 20 gems and unlimited lives for a while: a lost ball then costs no life, and
    // does again once the time is over.
    [Theory]
    [InlineData(3600, 5)]
    [InlineData(0, 4)]
    public void TwentyGemsFillTheLivesAndGiveUnlimitedLivesForAWhile(int seconds, int livesAfterALoss)
    {
        Map(30, 2);
        // temporaryUnlimitedLivesSeconds sets how long unlimited lives last. With 0 they end at
        // once, so the lost ball takes lives from 5 to 4.
        Player.temporaryUnlimitedLivesSeconds = seconds;
        // Pack2 costs 20 gems: 30 gems leave 10, and lives rise from 2 to 5.
        World.Run("call LevelSelectUIManager.PurchaseLifePanelButton", "call LifeMarketManager.PurchaseLifeElementsButton Pack2Button", "frames 2");
        Assert.Equal(5, Player.CurrentLife);
        Assert.Equal(10, Player.CurrentGem);
        Assert.False(World.Find("PurchaseLifePanel").activeSelf);
        // The touch and release start play, and the Ball hitting BottomWall counts as the lost
        // ball.
        World.Run("level 12", "scene Act1", "frames 70", "touch 360 1000", "release", "frames 10", "hit Ball BottomWall", "frames 40");
        Assert.Equal(livesAfterALoss, Player.CurrentLife);
        World.NoErrors();
    }

    [Theory]
    [InlineData("call LevelSelectUIManager.MarketPanelButton", "call SpellMarketManager.BuyPackageButtonPressed Pack3Button", 79)]
    [InlineData("call LevelSelectUIManager.PurchaseLifePanelButton", "call LifeMarketManager.PurchaseLifeElementsButton Pack2Button", 19)]
    [InlineData("call InGameUIManager.ActivateInGamePanel MARKETPANEL", "call SpellMarketManager.BuyPackageButtonPressed Pack1Button", 24)]
    [InlineData("call InGameUIManager.ActivateInGamePanel PURCHASELIFE", "call LifeMarketManager.PurchaseLifeElementsButton Pack2Button", 19)]
    public void WithoutEnoughGemsNothingIsTakenAndTheGemMarketOpens(string open, string buy, int gems)
    {
        // In-game opens need a level, and the others use the map. The gems are one short of each
        // price: 79 for 80, 19 for 20 and 24 for 25.
        if (open.Contains("InGame")) Level(gems, 2); else Map(gems, 2);
        World.Run(open, buy, "frames 20");
        Assert.Equal(gems, Player.CurrentGem);
        Assert.Equal(2, Player.CurrentLife);
        Assert.Equal(0, Player.FireAmmoInventory);
        // The gem market opens instead, with its prices already filled in.
        Assert.True(World.Find("PurchaseGemPanel").activeSelf);
        Assert.Equal("$0.99", World.Get<Text>("GemMarketManager.gemPack1PriceText").text);
        World.NoErrors();
    }

    // The life market's video: a finished or skipped one gives a life; the pack is dimmed while no
    // video is ready.
    [Theory]
    [InlineData("SelectLevelScene", true, ShowResult.Finished, 3)]
    [InlineData("SelectLevelScene", true, ShowResult.Skipped, 3)]
    [InlineData("SelectLevelScene", true, ShowResult.Failed, 2)]
    [InlineData("SelectLevelScene", false, ShowResult.Finished, 2)]
    [InlineData("Act1", true, ShowResult.Finished, 3)]
    [InlineData("Act1", false, ShowResult.Finished, 2)]
    public void ARewardedVideoInTheLifeMarketGivesALife(string scene, bool ready, ShowResult result, int lives)
    {
        if (scene == "Act1") Level(0, 2); else Map(0, 2);
        // Ready decides whether Pack1, the video pack, can be pressed. Result is what the shown
        // video returns.
        AdStandIn.Ready = ready;
        AdStandIn.Result = result;
        World.Run(scene == "Act1" ? "call InGameUIManager.ActivateInGamePanel PURCHASELIFE" : "call LevelSelectUIManager.PurchaseLifePanelButton");
        Assert.Equal(ready, World.Get<Button>("Pack1Button").interactable);
        // Only a finished or skipped video raises lives from 2 to 3. A failed video is still shown
        // but grants nothing.
        if (ready) World.Run("call LifeMarketManager.PurchaseLifeElementsButton Pack1Button", "frames 2");
        Assert.Equal(lives, Player.CurrentLife);
        Assert.Equal(ready ? 1 : 0, AdStandIn.ShowCount);
        World.NoErrors();
    }

    // The gift's video grants the gift again: the map's daily gift, and a won level's gem, which
    // then goes back to the map.
    [Theory]
    [InlineData("SelectLevelScene", "call LevelSelectUIManager.WatchVideoToDoubleGift")]
    [InlineData("Act1", "call InGameUIManager.WatchAVideoToDoubleGift")]
    public void ARewardedVideoDoublesTheGift(string scene, string watch)
    {
        Saved(0, 5);
        // On the map the gift day is cleared, so today's gift is given at start. In Act1 the gift
        // panel is opened directly.
        if (scene != "Act1") PlayerPrefs.DeleteKey("LastGiftDay");
        World.Run("scene MainMenu", "level 12", "scene " + scene, "frames 70");
        if (scene == "Act1") World.Run("call InGameUIManager.ActivateInGamePanel GIFTGAINED");
        // gifts sums the gems and the three spells, so the doubling check holds whichever of them
        // the gift added.
        int gifts() => Player.CurrentGem + Player.FireAmmoInventory + Player.FireBallInventory + Player.SlowDownInventory;
        int first = gifts();
        Assert.NotEqual(0, first);
        World.Run(watch, "frames 70");
        Assert.Equal(2 * first, gifts());
        // Both paths end on the map with the double-gift panel hidden.
        Assert.Equal("SelectLevelScene", SceneManager.GetActiveScene().name);
        Assert.False(World.Find("DoubleGiftPanel").activeSelf);
        World.NoErrors();
    }

    // Up to level 10 every 2nd call shows one, after it every call; one is loaded when a level
    // starts and after each closes.
    [Theory]
    [InlineData(3, 1)]
    [InlineData(12, 2)]
    public void InterstitialsShowEverySecondCallUpToLevel10AndThenEveryCall(int level, int shown)
    {
        Saved(0, 5);
        World.Run("scene MainMenu", "level " + level, "scene Act1", "frames 2");
        // Starting a level loads an interstitial. The log is then cleared, so only the loads that
        // follow each shown ad are counted.
        Assert.True(World.Logged("Loading Ads"));
        Debug.Lines.Clear();
        // Worked example: of the two calls, at level 3 only the second shows an ad, while at level
        // 12 both do. Each shown ad is followed by exactly one new load.
        World.Run("call CustomAdsManager.ShowInterstitial", "call CustomAdsManager.ShowInterstitial");
        Assert.Equal(shown, UM_AdManager.InterstitialsShown);
        Assert.Equal(shown, Debug.Lines.Count(l => l == "Loading Ads"));
        World.NoErrors();
    }

    [Fact]
    public void NoInterstitialAfterNoAds()
    {
        Map();
        OpenGemMarket();
        BillingStore.SetPaid("pack_7");
        // Pack 7 turns on no-ads. The level and the two replays then give chances to show an ad,
        // but none may load or show, and the no-ads message is logged as spelled.
        World.Run("call GemMarketManager.PurchaseGemElementsButton Pack7Button", "level 12", "scene Act1", "frames 70",
            "call InGameUIManager.ReplayButtonPressed", "frames 70", "call InGameUIManager.ReplayButtonPressed", "frames 70");
        Assert.Equal(0, UM_AdManager.InterstitialsShown);
        Assert.True(World.Logged("No Ads Pruchased"));
        Assert.False(World.Logged("Loading Ads"));
        World.NoErrors();
    }
}
