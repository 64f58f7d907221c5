// The SelectLevelScene: the level map (tiles Level1..Level180 and the star gates on 18 screens of
// background, the next-update sign on a 19th), the avatar, the camera the finger scrolls, and the map's UI:
// the top bar, the panels LevelSelectUIManager switches, the markets, the settings and the leaderboard.
using System.Collections.Generic;
using ARMDL.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The levels with RequiredStars (LevelParameters): a gate stands before each.
        static readonly int[] MapGateLevels = { 11, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180 };

        /// <summary>
        /// Build finds this builder under that scene name.
        /// </summary>
        [Scene("SelectLevelScene")]
        static void SelectLevelScene()
        {
            // The camera is renamed but keeps the MainCamera tag that Camera builds, so
            // Camera.main and therefore Tap still use it.
            GameObject cam = Camera(5);
            cam.name = "MapCamera";
            TouchCamera touchCamera = Add<TouchCamera>(cam);

            // The Canvas wakes before SelectLevelManager (a later root): SettingsPanel.Start closes every
            // panel, so it runs before the map opens the gift or rate-us panel.
            GameObject canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            GameObject ui = Obj("LevelSelectUIPanel", canvas);
            // The UI manager is created here; its references are filled in further down, once the
            // objects exist.
            LevelSelectUIManager uiManager = Add<LevelSelectUIManager>(ui);
            GameObject selectLevel = Obj("SelectLevelManager");
            SelectLevelManager manager = Add<SelectLevelManager>(selectLevel);
            // The settings are built after uiManager exists, so SettingsPanel receives it rather
            // than null.
            SettingsPanel settings = Settings(canvas, uiManager);
            GameObject topBar = Obj("TopBar", ui);
            uiManager.selectLevelManager = manager;
            uiManager.selectLevelSettings = settings;
            uiManager.settingsButton = Obj("SettingsButton", topBar);
            uiManager.marketButton = Obj("MarketButton", topBar);
            uiManager.purchaseLifeButton = Obj("PurchaseLifeButton", topBar);
            uiManager.avatarLocaterButton = Obj("AvatarLocaterButton", topBar);
            uiManager.currentLife = Add<Text>(Obj("CurrentLife", topBar));
            uiManager.currentGem = Add<Text>(Obj("CurrentGem", topBar));
            uiManager.currentLifeInfoText = Add<Text>(Obj("CurrentLifeInfo", topBar));

            // MapConfirmPanel also sets uiManager.confirmLevelText.
            uiManager.confirmLevelEntrancePanel = MapConfirmPanel(ui, uiManager);
            // Panel creates these panels inactive; LevelSelectUIManager switches them.
            uiManager.notEnoughStarsPanel = Panel("NotEnoughStarsPanel", ui);
            uiManager.notEnoughStarsLevelText = Add<Text>(Obj("NotEnoughStarsLevelText", uiManager.notEnoughStarsPanel));
            uiManager.notEnoughStarsInfoText = Add<Text>(Obj("NotEnoughStarsInfoText", uiManager.notEnoughStarsPanel));
            uiManager.doubleGiftPanel = Panel("DoubleGiftPanel", ui);
            uiManager.gainedGiftImage = Add<Image>(Obj("GainedGiftImage", uiManager.doubleGiftPanel));
            uiManager.watchAdButton = Obj("WatchAdButton", uiManager.doubleGiftPanel);
            uiManager.rateUsPanel = Panel("RateUsPanel", ui);
            Add<RateUsPanel>(uiManager.rateUsPanel, r =>
            {
                r.levelSelectUIManager = uiManager;
                r.rateUsButton = Obj("RateUsButton", uiManager.rateUsPanel);
            });
            uiManager.marketPanel = MapSpellMarket(ui, uiManager);
            uiManager.purchaseGemPanel = MapGemMarket(ui, uiManager);
            uiManager.purchaseLifePanel = MapLifeMarket(ui, uiManager, manager);
            // thisButton is set inside MapParkours, so that call must come before this line.
            uiManager.parkourSelectorPanel = MapParkours(ui, topBar, uiManager);
            uiManager.parkourButton = uiManager.parkourSelectorPanel.thisButton.gameObject;
            uiManager.leaderBoardPanel = MapLeaderBoard(ui);
            // This reads the object set in MapLeaderBoard's init, which requires that call to run
            // first.
            uiManager.customLeaderBoardButtons = uiManager.leaderBoardPanel.GetComponent<UserChecker>().customLeaderBoardButtons;

            // The gift starts inactive; SelectLevelManager holds it as DailyGift.
            GameObject gift = Obj("DailyGift", canvas, active: false);
            Add<DailyGiftManager>(gift, d =>
            {
                d.selectLevelManager = manager;
                d.selectLevelUIManager = uiManager;
            });

            // The map: 18 screens of ten tiles each, a gate before each level that asks for stars.
            GameObject map = Obj("Map");
            // There are 19 backgrounds: indexes 0..17 take ten tiles each, and index 18 holds only
            // the next-update sign.
            var bgs = new GameObject[19];
            for (int i = 0; i < bgs.Length; i++)
            {
                bgs[i] = Obj("Bg" + (i + 1), map);
                Add<SpriteRenderer>(bgs[i]);
            }
            // One sprite of each kind is shared by all 180 tiles.
            var normal = new Sprite { name = "NormalLevel" };
            var bonus = new Sprite { name = "BonusLevel" };
            var boss = new Sprite { name = "BossLevel" };
            for (int n = 1; n <= 180; n++)
                MapTile(n, bgs[(n - 1) / 10], normal, bonus, boss);
            var opened = new Sprite { name = "GateOpened" };
            var closed = new Sprite { name = "GateClosed" };
            foreach (int n in MapGateLevels)
            {
                // The gate sits at y = (n - 1) % 10 - 5, half a unit below its level on the same
                // screen. For example, gate 11 is at y -5 on Bg2, under Level11 at -4.5, and gate
                // 20 is at y 4, under Level20 at 4.5.
                GameObject gate = Obj("Gate" + n, 0, (n - 1) % 10 - 5f, bgs[(n - 1) / 10], "SelectableLevel");
                // The z shift brings the gate half a unit nearer the camera than the tiles at z 0;
                // its box overlaps the tile above it.
                gate.transform.localPosition += new Vector3(0, 0, -0.5f);
                // The box spans four units, the whole width of the tile columns.
                Add<BoxCollider>(gate, b => b.size = new Vector3(4f, 0.4f, 0.2f));
                Add<LevelGateManager>(gate, g =>
                {
                    g.GateOpened = opened;
                    g.GateClosed = closed;
                    // The gate's sprite renderer is on the gate itself; the info text sits on a
                    // child.
                    g.sR = Add<SpriteRenderer>(gate);
                    g.gateInfo = Add<TextMesh>(Obj("Gate" + n + "Info", gate));
                });
            }

            // The next-update sign on the last screen, at the top of the map.
            GameObject next = Obj("NextUpdate", bgs[18]);
            Add<RemTimeToUpdate>(next, r =>
            {
                // The six TextMesh objects go into the list in this order, from Month down to
                // Second.
                r.texts = new List<TextMesh>();
                foreach (string part in new[] { "Month", "Week", "Day", "Hour", "Minute", "Second" })
                    r.texts.Add(Add<TextMesh>(Obj(part + "Text", next)));
            });
            Add<NextUpdateManager>(next, u =>
            {
                u.selectLevelManager = manager;
                // The sound plays from the sign's own object.
                u.nextLevelEffect = Add<AudioSource>(next);
            });

            // The avatar is a root object with only a sprite; SelectLevelManager holds it.
            GameObject avatar = Obj("PlayerAvatar");
            Add<SpriteRenderer>(avatar);

            // The manager's references are set last, after every object they point to exists, and
            // bg receives all 19 screens.
            manager.touchCamera = touchCamera;
            manager.playerAvatar = avatar;
            manager.levelSelectUIManager = uiManager;
            manager.mainCam = cam;
            manager.DailyGift = gift;
            manager.bg = bgs;
        }

        // Level n: a box tagged SelectableLevel (taps raycast for it), its image, stars and number.
        static void MapTile(int n, GameObject bg, Sprite normal, Sprite bonus, Sprite boss)
        {
            // k runs 0..9 within a screen. x zigzags over four columns at -1.8, -0.6, 0.6 and 1.8,
            // and y climbs from -4.5 to 4.5. For example, Level7 has k 6, giving x (2 - 1.5) * 1.2
            // = 0.6 and y 1.5, while Level11 restarts at k 0 on Bg2.
            int k = (n - 1) % 10;
            GameObject tile = Obj("Level" + n, (k % 4 - 1.5f) * 1.2f, k - 4.5f, bg, "SelectableLevel");
            // The box is 0.8 units square, inside the 1.2-unit column spacing.
            Add<BoxCollider>(tile, b => b.size = new Vector3(0.8f, 0.8f, 0.2f));
            GameObject image = Obj("Level" + n + "Image", tile);
            // The image, stars and number hang under one Image child rather than on the tile that
            // carries the collider.
            Add<SingleLevelManager>(tile, s =>
            {
                s.levelImage = Add<SpriteRenderer>(image);
                s.normalLevelImage = normal;
                s.bonusLevelImage = bonus;
                s.bossLevelImage = boss;
                s.star1 = Obj("Level" + n + "Star1", image);
                s.star2 = Obj("Level" + n + "Star2", image);
                s.star3 = Obj("Level" + n + "Star3", image);
                s.starsImage = Obj("Level" + n + "StarsImage", image);
                s.levelText = Add<TextMesh>(Obj("Level" + n + "Text", image));
            });
        }

        /// <summary>
        /// A named object with a Button; callers that need the component take it with GetComponent.
        /// </summary>
        static GameObject MapButton(string name, GameObject parent)
        {
            GameObject b = Obj(name, parent);
            Add<Button>(b);
            return b;
        }

        // CONFIRMLEVELENTRANCE: the level's stars and the spells, each a use or a buy button.
        static GameObject MapConfirmPanel(GameObject ui, LevelSelectUIManager uiManager)
        {
            GameObject panel = Panel("ConfirmLevelEntrancePanel", ui);
            // Child 0 is the Content object that Panel made.
            GameObject content = panel.transform.GetChild(0).gameObject;
            // The level text belongs to uiManager, not to LevelConfirmAnims.
            uiManager.confirmLevelText = Add<Text>(Obj("ConfirmLevelText", content));
            Add<LevelConfirmAnims>(panel, a =>
            {
                a.PlayButton = Obj("PlayButton", content);
                a.spellsBg = Obj("SpellsBg", content);
                a.star1 = Obj("Star1", content);
                a.star2 = Obj("Star2", content);
                a.star3 = Obj("Star3", content);
                // Each spell group sits under SpellsBg and holds its count text plus a use button
                // and a buy button.
                a.fireAmmoSpells = Obj("FireAmmoSpells", a.spellsBg);
                a.fireBallSpells = Obj("FireBallSpells", a.spellsBg);
                a.slowDownSpells = Obj("SlowDownSpells", a.spellsBg);
                a.fireAmmoSpellText = Add<Text>(Obj("FireAmmoSpellText", a.fireAmmoSpells));
                a.fireBallSpellText = Add<Text>(Obj("FireBallSpellText", a.fireBallSpells));
                a.slowDownSpellText = Add<Text>(Obj("SlowDownSpellText", a.slowDownSpells));
                a.useFireAmmo = MapButton("UseFireAmmo", a.fireAmmoSpells);
                a.fireAmmoBuy = MapButton("FireAmmoBuy", a.fireAmmoSpells);
                a.useFireBall = MapButton("UseFireBall", a.fireBallSpells);
                a.fireBallBuy = MapButton("FireBallBuy", a.fireBallSpells);
                a.useSlowDown = MapButton("UseSlowDown", a.slowDownSpells);
                a.slowDownBuy = MapButton("SlowDownBuy", a.slowDownSpells);
            });
            return panel;
        }

        // MARKET: spell packs and the custom bundle.
        static GameObject MapSpellMarket(GameObject ui, LevelSelectUIManager uiManager)
        {
            GameObject panel = Panel("MarketPanel", ui);
            GameObject content = panel.transform.GetChild(0).gameObject;
            // No field holds these ten buttons, so they are reachable only by name.
            foreach (string name in new[] { "Pack1Button", "Pack2Button", "Pack3Button", "BuyCustom", "IncFireAmmo", "IncFireBall",
                "IncSlowDown", "DecFireAmmo", "DecFireBall", "DecSlowDown" })
                MapButton(name, content);
            Add<SpellMarketManager>(panel, s => s.levelSelectUIManager = uiManager);
            return panel;
        }

        // PURCHASEGEM: the store's gem packs.
        static GameObject MapGemMarket(GameObject ui, LevelSelectUIManager uiManager)
        {
            GameObject panel = Panel("PurchaseGemPanel", ui);
            GameObject content = panel.transform.GetChild(0).gameObject;
            // Pack1Button and Pack2Button also exist in the spell and life markets, and Find
            // returns an active one first.
            MapButton("Pack1Button", content);
            MapButton("Pack2Button", content);
            Add<GemMarketManager>(panel, g =>
            {
                g.levelSelectUIManager = uiManager;
                g.restorePurchaseButton = MapButton("RestorePurchaseButton", content);
                // The fields take the Button components, not the objects.
                g.pack7Button = MapButton("Pack7Button", content).GetComponent<Button>();
                g.pack8Button = MapButton("Pack8Button", content).GetComponent<Button>();
                g.pack7MiniButton = MapButton("Pack7MiniButton", content).GetComponent<Button>();
                g.pack8MiniButton = MapButton("Pack8MiniButton", content).GetComponent<Button>();
                // The purchased images sit beside their pack buttons in the content.
                g.pack7PurchasedImage = Obj("Pack7PurchasedImage", content);
                g.pack8PurchasedImage = Obj("Pack8PurchasedImage", content);
            });
            return panel;
        }

        // PURCHASELIFE: a life for a video (pack 1) or full lives for gems (pack 2).
        static GameObject MapLifeMarket(GameObject ui, LevelSelectUIManager uiManager, SelectLevelManager manager)
        {
            GameObject panel = Panel("PurchaseLifePanel", ui);
            GameObject content = panel.transform.GetChild(0).gameObject;
            GameObject pack1 = MapButton("Pack1Button", content);
            MapButton("Pack2Button", content);
            Add<LifeMarketManager>(panel, l =>
            {
                l.levelSelectUIManager = uiManager;
                l.selectLevelManager = manager;
                // The CanvasGroup goes on the pack-1 button itself.
                l.purchaseLifePanelPack1CanvasGroup = Add<CanvasGroup>(pack1);
                l.neededGemToFullLife = Add<Text>(Obj("NeededGemToFullLife", content));
            });
            return panel;
        }

        // PARKOURLEVEL: the endless courses, each button named after its scene.
        static ParkourSelector MapParkours(GameObject ui, GameObject topBar, LevelSelectUIManager uiManager)
        {
            // Unlike Panel, this object starts active and has no Content child; the courses go
            // under Parkours.
            GameObject panel = Obj("ParkourSelectorPanel", ui);
            GameObject parkours = Obj("Parkours", panel);
            // Parkours is sized 720 by 400.
            Add<RectTransform>(parkours, r => r.sizeDelta = new Vector2(720, 400));
            // No field holds Level0, so it is reachable only by name.
            MapButton("Level0", parkours);
            return Add<ParkourSelector>(panel, p =>
            {
                p.levelSelectUIManager = uiManager;
                p.parkoursTransform = parkours.GetComponent<RectTransform>();
                p.panelParent = panel;
                // The selector's own button lives in the top bar, not in the panel, and
                // SelectLevelScene copies it to uiManager.parkourButton.
                p.thisButton = MapButton("ParkourButton", topBar).GetComponent<Button>();
                p.level2Button = MapButton("Level02", parkours).GetComponent<Button>();
                p.level3Button = MapButton("Level03", parkours).GetComponent<Button>();
                p.level4Button = MapButton("Level04", parkours).GetComponent<Button>();
                // Each lock hangs under its course button and carries the required text.
                p.level2Lock = Obj("Level02Lock", p.level2Button.gameObject);
                p.level3Lock = Obj("Level03Lock", p.level3Button.gameObject);
                p.level4Lock = Obj("Level04Lock", p.level4Button.gameObject);
                p.level2Text = Obj("Level02Text", p.level2Button.gameObject);
                p.level3Text = Obj("Level03Text", p.level3Button.gameObject);
                p.level4Text = Obj("Level04Text", p.level4Button.gameObject);
                p.level2RequiredText = Add<Text>(Obj("Level02RequiredText", p.level2Lock));
                p.level3RequiredText = Add<Text>(Obj("Level03RequiredText", p.level3Lock));
                p.level4RequiredText = Add<Text>(Obj("Level04RequiredText", p.level4Lock));
            });
        }

        // The level's leaderboard, shown with CONFIRMLEVELENTRANCE.
        static GameObject MapLeaderBoard(GameObject ui)
        {
            // The leaderboard starts inactive and is sized 720 by 240.
            GameObject panel = Obj("LeaderBoardPanel", ui, active: false);
            Add<RectTransform>(panel, r => r.sizeDelta = new Vector2(720, 240));
            GameObject scroll = Obj("UsersScrollView", panel);
            GameObject viewPort = Obj("UsersViewPort", scroll);
            // The viewport is 700 by 200, inside the panel.
            Add<RectTransform>(viewPort, r => r.sizeDelta = new Vector2(700, 200));
            GameObject contentArea = Obj("UsersContentArea", viewPort);
            Add<RectTransform>(contentArea);
            Add<UserChecker>(panel, c =>
            {
                c.usersScrollView = scroll;
                c.usersViewPort = viewPort;
                c.usersContentArea = contentArea;
                c.userImage = UserImagePrefab();
                c.facebookButton = Obj("FacebookButton", panel);
                // The custom buttons share one parent object, which SelectLevelScene hands to
                // uiManager.
                c.customLeaderBoardButtons = Obj("CustomLeaderBoardButtons", panel);
                c.facebookFriendsButton = Obj("FacebookFriendsButton", c.customLeaderBoardButtons);
                c.publicUsersButton = Obj("PublicUsersButton", c.customLeaderBoardButtons);
            });
            return panel;
        }
    }
}
