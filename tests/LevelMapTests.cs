/*
 * Tests the level map scene (SelectLevelScene): stars, locks and tile looks, the avatar's walk,
 * camera scrolling, the panel router, gates, endless courses, the daily gift, rate-us and life
 * refills. Because the map reads progress from PlayerPrefs when it starts, tests write those keys
 * before loading the scene. Map builds the usual starting state, and tests that need a gift or
 * rate-us check overwrite LastGiftDay or LastRateUsDay themselves. World.Restart followed by a
 * scene load checks that values saved to PlayerPrefs survive a new start.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The level map (SelectLevelScene) and the player's progress on it.
public class LevelMapTests
{
    /// <summary>
    /// Local-date strings in the yyyyMMdd form stored under LastGiftDay and LastRateUsDay. They are
    /// computed once, when the class is first used.
    /// </summary>
    static readonly string Today = DateTime.Now.ToString("yyyyMMdd");
    static readonly string Yesterday = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");

    /// <summary>
    /// Looked up on each use, because every test loads its own scene.
    /// </summary>
    static LevelSelectUIManager UI => World.Get<LevelSelectUIManager>("LevelSelectUIPanel");

    // A fresh world whose player finished levels 1..14 (three stars, but two on level 2 and one on
    // level 3: 39 stars) and has had today's gift and rate-us check.
    static void Map()
    {
        // All fourteen levels are first set to three stars, and then levels 2 and 3 are lowered to
        // two stars and one star.
        World.New();
        for (int i = 1; i <= 14; i++) PlayerPrefs.SetInt("IsLevel" + i + "Completed", 3);
        PlayerPrefs.SetInt("IsLevel2Completed", 2);
        PlayerPrefs.SetInt("IsLevel3Completed", 1);
        // The avatar is placed on the last entered level, here 14. Tiles open up to level 15, one
        // past the last completed level.
        PlayerPrefs.SetInt("LASTLYENTEREDLEVEL", 14);
        PlayerPrefs.SetString("LastGiftDay", Today);
        PlayerPrefs.SetString("LastRateUsDay", Today);
    }

    /// <summary>
    /// With an empty prefix, this reads Star1 to Star3 of the level-entrance panel rather than
    /// those of a map tile.
    /// </summary>
    static bool[] Stars(string prefix) => new[] { 1, 2, 3 }.Select(i => World.Find(prefix + "Star" + i).activeSelf).ToArray();

    /// <summary>
    /// Gives the UTC time a number of minutes ago, in the DateTime.ToBinary form stored under
    /// LastLifeRefillTime. For example, 45 gives a timer started 45 minutes earlier.
    /// </summary>
    static string SavedTimeAgo(double minutes) => DateTime.UtcNow.AddMinutes(-minutes).ToBinary().ToString();

    [Fact]
    public void TheMapShowsStarsLocksLooksAndTheAvatarOnTheLastEnteredLevel()
    {
        Map();
        World.Run("scene SelectLevelScene", "frames 2");
        Assert.Equal(new[] { true, true, true }, Stars("Level1"));
        Assert.Equal(new[] { true, true, false }, Stars("Level2"));
        Assert.Equal(new[] { true, false, false }, Stars("Level3"));
        Assert.Equal(new[] { false, false, false }, Stars("Level15"));
        Assert.Equal("NormalLevel", World.Get<SpriteRenderer>("Level1Image").sprite.name);
        // Level 10 uses the bonus look and level 15 the boss look. Level 16, two past the last
        // completed level, stays hidden.
        Assert.Equal("BonusLevel", World.Get<SpriteRenderer>("Level10Image").sprite.name);
        Assert.Equal("BossLevel", World.Get<SpriteRenderer>("Level15Image").sprite.name);
        Assert.False(World.Find("Level16Image").activeSelf);
        // The avatar stands 0.75 above level 14's tile; the check uses three decimal places.
        Assert.Equal(World.Find("Level14").transform.position.y + 0.75f, World.Find("PlayerAvatar").transform.position.y, 3);
        World.NoErrors();
    }

    // Level 11 asks for 23 stars; levels 1..10 give 20 + the three-star ones. A level just won
    // (GameCompleted's flags) walks the avatar on when the next tile opens.
    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void AtTheStarBoundaryTheTileOpensAndTheAvatarWalksToIt(int threeStarLevels, bool opens)
    {
        World.New();
        // Every level gets at least two stars, 20 in all, plus one per three-star level. Two such
        // levels give 22, below the 23 needed; three give exactly 23.
        for (int i = 1; i <= 10; i++) PlayerPrefs.SetInt("IsLevel" + i + "Completed", i <= threeStarLevels ? 3 : 2);
        PlayerPrefs.SetInt("LASTLYENTEREDLEVEL", 10);
        PlayerPrefs.SetString("LastGiftDay", Today);
        // The first load runs without the win flags. The flags are then set, and the second load,
        // given 150 frames, lets the walk start and finish.
        World.Run("scene SelectLevelScene");
        GameManager.Instance.isCurrentLevelFinished = true;
        GameManager.Instance.isNewLevelUnlocked = true;
        World.Run("scene SelectLevelScene", "frames 150");
        Assert.Equal(opens, World.Find("Level11Image").activeSelf);
        float y = World.Find(opens ? "Level11" : "Level10").transform.position.y;
        Assert.Equal(y + 0.75f, World.Find("PlayerAvatar").transform.position.y, 3);
        // The walk must be over, not merely begun, by the time the avatar is checked.
        Assert.False(World.Get<SelectLevelManager>("SelectLevelManager").isAvatarAnimating);
        World.NoErrors();
    }

    [Fact]
    public void TheFingerScrollsTheCameraWithinTheMap()
    {
        Map();
        World.Run("scene SelectLevelScene", "frames 2");
        SelectLevelManager map = World.Get<SelectLevelManager>("SelectLevelManager");
        Transform cam = Camera.main.transform;
        float start = cam.position.y;
        // One upward swipe of 1100 pixels followed by 120 frames moves the camera more than 100
        // world units up.
        World.Run("touch 360 1200", "drag 360 100", "release", "frames 120");
        Assert.True(cam.position.y > start + 100);
        for (int i = 0; i < 2; i++) World.Run("touch 360 1200", "drag 360 100", "release", "frames 120");
        // Two more swipes push past the top, and the camera ends within one unit below maxY and
        // never above it. The three swipes back down then stop it at minY.
        Assert.InRange(cam.position.y, map.maxY - 1, map.maxY);
        for (int i = 0; i < 3; i++) World.Run("touch 360 100", "drag 360 1200", "release", "frames 120");
        Assert.InRange(cam.position.y, map.minY, map.minY + 1);
        World.NoErrors();
    }

    [Theory]
    [InlineData(15, 5, LevelSelectorUIPanels.CONFIRMLEVELENTRANCE)]
    [InlineData(15, 0, LevelSelectorUIPanels.PURCHASELIFE)]
    [InlineData(1, 0, LevelSelectorUIPanels.CONFIRMLEVELENTRANCE)]
    public void TappingALevelOpensItsEntranceOrTheLifeShop(int level, int lives, LevelSelectorUIPanels panel)
    {
        Map();
        // Level 15 has not been played, so it needs a life. Level 1 has three stars, which makes
        // it free to play, so its entrance opens even with no lives.
        PlayerPrefs.SetInt("CurrentLife", lives);
        World.Run("scene SelectLevelScene", "frames 2", "tap Level" + level);
        Assert.Equal(panel, UI.selectedPanel);
        Assert.Equal(panel == LevelSelectorUIPanels.PURCHASELIFE, World.Find("PurchaseLifePanel").activeSelf);
        Assert.Equal(panel == LevelSelectorUIPanels.CONFIRMLEVELENTRANCE, World.Find("ConfirmLevelEntrancePanel").activeSelf);
        World.NoErrors();
    }

    [Theory]
    [InlineData(2, 2, "Act1")]
    [InlineData(31, 0, "Act2")]
    public void TheEntranceShowsStarsAndSpellsAndPlayLoadsTheLevelsAct(int level, int stars, string act)
    {
        Map();
        // Marks level 30 as done, so that level 31, the first level of Act2 ((31 - 1) / 30 + 1 =
        // 2), can be entered.
        PlayerPrefs.SetInt("IsLevel30Completed", 1);
        PlayerPrefs.SetInt("FireAmmoInventory", 2);
        // Sixty frames let the entrance panel finish opening before its texts and stars are read.
        World.Run("scene SelectLevelScene", "frames 2", "tap Level" + level, "frames 60");
        Assert.Equal("Level " + level, World.Get<UnityEngine.UI.Text>("ConfirmLevelText").text);
        Assert.Equal(new[] { 1, 2, 3 }.Select(i => i <= stars).ToArray(), Stars(""));
        Assert.Equal("2", World.Get<UnityEngine.UI.Text>("FireAmmoSpellText").text);
        Assert.True(World.Find("UseFireAmmo").activeSelf);
        Assert.True(World.Find("FireBallBuy").activeSelf);
        World.Run("call LevelSelectUIManager.ConfirmLevelAndPlay");
        // Confirming records the entry flag and the last entered level before the act scene loads.
        Assert.Equal(1, PlayerPrefs.GetInt("IsLevel" + level + "Entered"));
        Assert.Equal(level, PlayerPrefs.GetInt("LASTLYENTEREDLEVEL"));
        World.NoErrors();
        // Seventy frames give the act scene time to load.
        World.Run("frames 70");
        Assert.Equal(act, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ASpellIsSpentOnEntryOrTheMarketOpensWhenNoneIsLeft()
    {
        Map();
        PlayerPrefs.SetInt("FireAmmoInventory", 2);
        // FireBallBuy leads to the market instead of entering the level and sets no pre-selected
        // bonus.
        World.Run("scene SelectLevelScene", "frames 2", "tap Level15", "call LevelSelectUIManager.SpellSelected FireBallBuy");
        Assert.Equal(LevelSelectorUIPanels.MARKET, UI.selectedPanel);
        Assert.False(GameManager.Instance.isPreBonusSelected);
        // UseFireAmmo spends one of the two fire ammo spells, marks it as the pre-selected bonus,
        // and records level 15 as entered.
        World.Run("call LevelSelectUIManager.ActivatePanel NONE", "tap Level15", "call LevelSelectUIManager.SpellSelected UseFireAmmo");
        Assert.Equal(1, GameConstants.Instance.FireAmmoInventory);
        Assert.True(GameManager.Instance.isPreBonusSelected);
        Assert.Equal(BonusTypes.FIREAMMO, GameManager.Instance.preSelectedBonus);
        Assert.Equal(15, PlayerPrefs.GetInt("LASTLYENTEREDLEVEL"));
        World.NoErrors();
    }

    [Fact]
    public void AClosedGateShowsItsStarsAndATapTellsWhatIsMissing()
    {
        Map();
        World.Run("scene SelectLevelScene", "frames 2");
        // The closed gate before level 20 shows the 39 stars owned out of 43 needed, and the panel
        // later reports the 43 - 39 = 4 missing stars.
        Assert.Equal("39/43", World.Get<TextMesh>("Gate20Info").text);
        Assert.Equal("GateClosed", World.Get<SpriteRenderer>("Gate20").sprite.name);
        Assert.Equal("GateOpened", World.Get<SpriteRenderer>("Gate11").sprite.name);
        Assert.False(World.Find("Gate11Info").activeSelf);
        // Tapping a gate that is already open opens no panel.
        World.Run("tap Gate11");
        Assert.Equal(LevelSelectorUIPanels.NONE, UI.selectedPanel);
        World.Run("tap Gate20");
        Assert.Equal(LevelSelectorUIPanels.NOTENOUGHSTARS, UI.selectedPanel);
        Assert.Equal("Level 20", World.Get<UnityEngine.UI.Text>("NotEnoughStarsLevelText").text);
        Assert.Equal("Required Stars To Open Gate: 4", World.Get<UnityEngine.UI.Text>("NotEnoughStarsInfoText").text);
        World.NoErrors();
    }

    [Theory]
    [InlineData(0, 0)]
    [InlineData(60, 1)]
    [InlineData(90, 2)]
    [InlineData(120, 3)]
    public void EndlessCoursesOpenWithTheirLevels(int completed, int open)
    {
        Map();
        // Completing level 60, 90 or 120 unlocks one, two or three courses, in order. Row 0 writes
        // IsLevel0Completed, which unlocks nothing.
        PlayerPrefs.SetInt("IsLevel" + completed + "Completed", 1);
        World.Run("scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.EndlessLevelButtonPressed", "frames 10");
        Assert.Equal(LevelSelectorUIPanels.PARKOURLEVEL, UI.selectedPanel);
        string[] courses = { "Level02", "Level03", "Level04" };
        // Each course is either playable or covered by its lock, never both: the two lists must be
        // exact complements.
        Assert.Equal(courses.Select((c, i) => i < open).ToArray(), courses.Select(c => World.Get<UnityEngine.UI.Button>(c).interactable).ToArray());
        Assert.Equal(courses.Select((c, i) => i >= open).ToArray(), courses.Select(c => World.Find(c + "Lock").activeSelf).ToArray());
        World.NoErrors();
    }

    [Fact]
    public void ACourseButtonLoadsTheSceneNamedAfterIt()
    {
        Map();
        World.Run("scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.EndlessLevelButtonPressed",
            "call ParkourSelector.PlayButtonPressed Level03");
        World.NoErrors();
        World.Run("frames 70");
        Assert.Equal("Level03", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OnANewDayTheGiftIsDrawnGrantedAndDoubledByTheVideo()
    {
        World.New();
        // A gift day of yesterday makes today's gift due on this load.
        PlayerPrefs.SetString("LastGiftDay", Yesterday);
        // With Random seeded to 8, the gift drawn is MULTIPLEGEM, worth 5 gems to a new player.
        UnityEngine.Random.InitState(8);
        World.Run("scene SelectLevelScene", "frames 2");
        Assert.Equal(GiftType.MULTIPLEGEM, World.Get<SelectLevelManager>("SelectLevelManager").currentGiftType);
        Assert.Equal(5, GameConstants.Instance.CurrentGem);
        Assert.True(World.Find("DoubleGiftPanel").activeSelf);
        // Watching the video doubles the gift from 5 to 10 gems, closes the panel and stores today
        // as the gift day.
        World.Run("call LevelSelectUIManager.WatchVideoToDoubleGift");
        Assert.Equal(10, GameConstants.Instance.CurrentGem);
        Assert.False(World.Find("DoubleGiftPanel").activeSelf);
        Assert.Equal(Today, PlayerPrefs.GetString("LastGiftDay"));
        World.NoErrors();
    }

    // Gems gained on the map are kept in the next start, which reads the saved PlayerPrefs back.
    [Fact]
    public void GemsGainedOnTheMapAreKeptAfterTheGameIsClosed()
    {
        World.New();
        PlayerPrefs.SetString("LastGiftDay", Yesterday);
        // Seven saved gems plus the doubled 10-gem gift gives 17. After World.Restart the map must
        // show 17, read back from PlayerPrefs.
        PlayerPrefs.SetInt("CurrentGem", 7);
        UnityEngine.Random.InitState(8);
        World.Run("scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.WatchVideoToDoubleGift");
        World.Restart();
        World.Run("scene SelectLevelScene", "frames 2");
        Assert.Equal("17", World.Get<Text>("CurrentGem").text);
        World.NoErrors();
    }

    [Fact]
    public void TheGiftIsNotGivenTwiceInADay()
    {
        World.New();
        // A new world has no gift day, so the first visit gives the first gift, and ConfirmWarning
        // dismisses it.
        World.Run("scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.ConfirmWarning");
        int gems = GameConstants.Instance.CurrentGem;
        int spells = GameConstants.Instance.FireBallInventory + GameConstants.Instance.FireAmmoInventory + GameConstants.Instance.SlowDownInventory;
        World.Run("scene SelectLevelScene", "frames 2");
        // "FirstGift" must be logged only once across both loads, and the second load must change
        // neither gems nor spells.
        Assert.Single(Debug.Lines, l => l == "FirstGift");
        Assert.Equal(gems, GameConstants.Instance.CurrentGem);
        Assert.Equal(spells, GameConstants.Instance.FireBallInventory + GameConstants.Instance.FireAmmoInventory + GameConstants.Instance.SlowDownInventory);
        Assert.False(World.Find("DoubleGiftPanel").activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void WithoutAGiftRateUsOpensAndItsButtonWritesIsRated()
    {
        World.New();
        PlayerPrefs.SetString("LastGiftDay", Today);
        // With today's gift already taken and no rate-us day stored, the rate-us panel opens by
        // itself.
        World.Run("scene SelectLevelScene", "frames 2");
        Assert.Equal(LevelSelectorUIPanels.RATEUS, UI.selectedPanel);
        World.Run("call RateUsPanel.RateUsButtonPressed");
        Assert.Equal(1, PlayerPrefs.GetInt("ISRATED"));
        Assert.False(World.Find("RateUsPanel").activeSelf);
        // Even with a past rate-us day, a rated player is not asked again.
        PlayerPrefs.SetString("LastRateUsDay", Yesterday);
        World.Run("scene SelectLevelScene", "frames 2");
        Assert.Equal(LevelSelectorUIPanels.NONE, UI.selectedPanel);
        World.NoErrors();
    }

    // Lives saved with the time their refill timer started; one comes back every 20 minutes.
    [Theory]
    [InlineData(2, 45, 0, 4, "15:00")]
    [InlineData(4, 95, 0, 5, "FULL")]
    [InlineData(1, 0, 1, 1, "FULL")]
    public void MissingLivesRefillOverTimeAndFullOrUnlimitedShowFull(int lives, double minutesAgo, int unlimited, int shown, string info)
    {
        Map();
        // Two lives with a timer started 45 minutes ago gain two lives, at 20 and 40 minutes,
        // making 4, with 15:00 left until the next. Four lives after 95 minutes would gain four,
        // but the count stops at 5 and shows FULL.
        PlayerPrefs.SetInt("CurrentLife", lives);
        PlayerPrefs.SetString("LastLifeRefillTime", SavedTimeAgo(minutesAgo));
        // With unlimited lives bought, FULL shows while the stored count of 1 is still displayed.
        PlayerPrefs.SetInt("IsUnlimitedLivesPurchased", unlimited);
        PlayerPrefs.SetInt("CurrentGem", 7);
        World.Run("scene SelectLevelScene", "frames 2");
        Assert.Equal(shown.ToString(), World.Get<UnityEngine.UI.Text>("CurrentLife").text);
        Assert.Equal("7", World.Get<UnityEngine.UI.Text>("CurrentGem").text);
        Assert.Equal(info, World.Get<UnityEngine.UI.Text>("CurrentLifeInfo").text);
        // The buy-life button is shown only while the lives are not full.
        Assert.Equal(info != "FULL", World.Find("PurchaseLifeButton").activeSelf);
        World.NoErrors();
    }

    [Theory]
    [InlineData(LevelSelectorUIPanels.MARKET, "MarketPanel")]
    [InlineData(LevelSelectorUIPanels.PURCHASEGEM, "PurchaseGemPanel")]
    [InlineData(LevelSelectorUIPanels.PURCHASELIFE, "PurchaseLifePanel")]
    [InlineData(LevelSelectorUIPanels.DOUBLEYOURGIFT, "DoubleGiftPanel")]
    [InlineData(LevelSelectorUIPanels.CONFIRMLEVELENTRANCE, "ConfirmLevelEntrancePanel")]
    [InlineData(LevelSelectorUIPanels.NOTENOUGHSTARS, "NotEnoughStarsPanel")]
    [InlineData(LevelSelectorUIPanels.RATEUS, "RateUsPanel")]
    public void ThePanelRouterOpensOnePanelAndNoneClosesIt(LevelSelectorUIPanels panel, string name)
    {
        string[] panels = { "MarketPanel", "PurchaseGemPanel", "PurchaseLifePanel", "DoubleGiftPanel", "ConfirmLevelEntrancePanel", "NotEnoughStarsPanel", "RateUsPanel" };
        Map();
        // Settings are opened first, because opening any routed panel must also close the settings
        // panel.
        World.Run("scene SelectLevelScene", "frames 2", "call SettingsPanel.SettingsButtonPressed", "call LevelSelectUIManager.ActivatePanel " + panel, "frames 20");
        Assert.Equal(panels.Select(p => p == name).ToArray(), panels.Select(p => World.Find(p).activeSelf).ToArray());
        Assert.False(World.Find("GameSettingsPanel").activeSelf);
        // After 20 frames, the chosen panel's content has grown to full scale.
        Assert.Equal(Vector3.one.x, World.Find(name + "Content").transform.localScale.x, 3);
        World.Run("call LevelSelectUIManager.ActivatePanel NONE");
        Assert.DoesNotContain(panels, p => World.Find(p).activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void SettingsOpenAndCloseAndQuitLoadsTheMainMenu()
    {
        Map();
        World.Run("scene SelectLevelScene", "frames 2", "call SettingsPanel.SettingsButtonPressed");
        Assert.True(World.Find("GameSettingsPanel").activeSelf);
        // Connecting from the map swaps the settings panel for the sign-in panel.
        World.Run("call LevelSelectUIManager.ConnectFBButtonPressed");
        Assert.False(World.Find("GameSettingsPanel").activeSelf);
        Assert.True(World.Find("SigninSettingsPanel").activeSelf);
        World.Run("call SettingsPanel.ActivateSettingsPanel None");
        Assert.False(World.Find("SigninSettingsPanel").activeSelf);
        // One frame is enough for the main menu scene to load.
        World.Run("call LevelSelectUIManager.QuitButtonPressed", "frames 1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        World.NoErrors();
    }
}
