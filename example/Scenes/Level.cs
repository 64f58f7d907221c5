// The level scenes Act1..Act6 and the skeleton that every level scene shares: the camera, the obstacles, the
// walls, the ball, the bonuses, the in-game panels and the player's stick, whose Awake starts the level.
using System;
using System.Collections.Generic;
using ARMDL.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // "Levels" holds the act's 30 levels; the current one holds its ObstacleManager and bricks.
        [Scene("Act1", "Act2", "Act3", "Act4", "Act5", "Act6")]
        static void Act(string scene)
        {
            LevelSkeleton(() =>
            {
                int act = scene[3] - '0';
                GameObject levels = Obj("Levels");
                for (int i = 1; i <= 30; i++) Obj("Level" + ((act - 1) * 30 + i), levels, active: false);
                LevelParts(ObstacleManager(levels.transform.GetChild((Game().currentLevel - 1) % 30).gameObject));
            });
        }

        static GameManager Game() => GameManager.Instance ?? UnityEngine.Object.FindObjectOfType<GameManager>();

        // A level's skeleton, in the order the engine wakes it: `obstacles` builds the obstacle part, the
        // walls come before the player (ScreenBorders.Start before PlayerController.Start), then the player
        // (its Awake runs GameManager.InitParameters, which finds everything) and the ball, which the
        // player's Start hides for the starting animation before the ball's own Start runs (its Start
        // begins the out-of-screen check, which hiding it would stop).
        public static void LevelSkeleton(Action obstacles)
        {
            Camera(5f);
            GameManagerPrefabs(Game());
            obstacles();
            ScreenBorders borders = Borders();
            BonusManager();
            InGameUI();
            GameObject tutorial = Obj("InteractiveTutorial");
            Add<InteractiveTutorial>(tutorial, t => t.tutorialHand = Obj("TutorialHand", tutorial, active: false));
            borders.player = Player();
            GameObject ball = UnityEngine.Object.Instantiate(BallPrefab(), new Vector3(0, -2.9f, 0), Quaternion.identity);
            ball.name = "Ball";
        }

        public static GameObject ObstacleManager(GameObject parent)
        {
            GameObject manager = Obj("ObstacleManager", parent, "ObstacleManager");
            Add<ObstacleManager>(manager);
            return manager;
        }

        // Under the top wall: one row of slots (0.6 x 0.3) from x -2.1 to 2.1.
        static readonly List<(string prefab, float x, float y)> DefaultRow = new List<(string, float, float)>
        {
            ("SINGLE", -2.1f, 3.9f), ("SINGLE", -1.5f, 3.9f), ("SINGLE", -0.9f, 3.9f), ("SINGLE", -0.3f, 3.9f),
            ("SINGLE", 0.3f, 3.9f), ("SINGLE", 0.9f, 3.9f), ("SINGLE", 1.5f, 3.9f), ("SINGLE", 2.1f, 3.9f),
        };

        // The run's `place` lines at their world positions, else the default row; each is named after its
        // prefab and its place in the layout (SINGLE1, BOMB2, ...).
        public static void Bricks(GameObject obstacleManager)
        {
            List<(string prefab, float x, float y)> layout = Placements.Count > 0 ? Placements : DefaultRow;
            for (int i = 0; i < layout.Count; i++)
            {
                if (BesideObstacles.TryGetValue(layout[i].prefab, out var part)) { part(obstacleManager, new Vector3(layout[i].x, layout[i].y, 0)); continue; }
                GameObject brick = UnityEngine.Object.Instantiate(Placeables[layout[i].prefab](), obstacleManager.transform);
                brick.name = layout[i].prefab + (i + 1);
                brick.transform.position = new Vector3(layout[i].x, layout[i].y, 0);
            }
        }

        // The four walls at the edges of a 720 x 1280 screen, as the scene is laid out (ScreenBorders moves them to
        // the screen's edges), two levels below ScreenBorders; the bottom one loses the ball.
        static ScreenBorders Borders()
        {
            float halfWidth = 5f * 720 / 1280;
            GameObject root = Obj("ScreenBorders");
            GameObject walls = Obj("Walls", root);
            return Add<ScreenBorders>(root, s =>
            {
                s.leftWall = Wall("LeftWall", walls, -halfWidth, 0, new Vector2(0.5f, 12));
                s.rightWall = Wall("RightWall", walls, halfWidth, 0, new Vector2(0.5f, 12));
                s.topWall = Wall("TopWall", walls, 0, 4.3f, new Vector2(2 * halfWidth, 0.5f));
                s.bottomWall = Wall("BottomWall", walls, 0, -5f, new Vector2(2 * halfWidth, 0.5f));
                s.bottomWall.tag = "GameOver";
                s.bottomWall.GetComponent<BoxCollider2D>().isTrigger = true;
            });
        }

        static GameObject Wall(string name, GameObject parent, float x, float y, Vector2 size)
        {
            GameObject wall = Obj(name, x, y, parent, "ScreenBorder");
            Add<BoxCollider2D>(wall, c => c.size = size);
            return wall;
        }

        // Below the screen: the wall bonus rises from here; the helper cannons and the slow-down area wait off.
        static void BonusManager()
        {
            GameObject root = Obj("BonusManager", 0, -5.2f);
            GameObject wall = Obj("Wall", root);
            Add<BoxCollider2D>(wall, c => c.size = new Vector2(10, 0.2f));
            Add<WallBonusController>(wall);
            GameObject cannons = Obj("CannonBonus", root, active: false);
            Add<CannonBonus>(cannons, c => c.cannons = new[] { Cannon("Cannon1", 0, 0.4f, cannons), Cannon("Cannon2", 0.4f, 0, cannons), Cannon("Cannon3", 0, -0.4f, cannons), Cannon("Cannon4", -0.4f, 0, cannons) });
            GameObject slowDown = Obj("SlowDownArea", root, active: false);
            Add<BoxCollider2D>(slowDown, c => { c.size = new Vector2(10, 4); c.isTrigger = true; });
            Add<SlowDownAreaController>(slowDown);
            Add<BonusManager>(root, b =>
            {
                b.bonuses = BonusPrefabs();
                b.ball = BallPrefab();
                b.bomb = BrickPrefab(ObstacleType.BOMB);
                b.fireAmmo = FireAmmoPrefab();
                b.wall = wall;
                b.cannonBonus = cannons;
                b.slowDownArea = slowDown;
            });
        }

        // A helper cannon around the ball: the bricks it touches take a hit (tag CannonBonus), and the shield and
        // the slow-down area let it through.
        static GameObject Cannon(string name, float x, float y, GameObject parent)
        {
            GameObject cannon = Obj(name, x, y, parent, "CannonBonus");
            Add<BoxCollider2D>(cannon, c => { c.size = new Vector2(0.2f, 0.2f); c.isTrigger = true; });
            return cannon;
        }

        // The stick, 1.7 above the screen's bottom.
        static GameObject Player()
        {
            GameObject player = Obj("Player", 0, -3.3f, tag: "Stick");
            BoxCollider2D collider = Add<BoxCollider2D>(player, c => c.size = new Vector2(1.5f, 0.25f));
            GameObject stick = Obj("StickImage", player);
            SpriteRenderer stickImage = Add<SpriteRenderer>(stick, s => s.sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(1.5f, 0.25f, 0)) });
            GameObject shield = Obj("ShieldCircle", player, active: false);
            Add<CircleCollider2D>(shield, c => c.isTrigger = true);
            Add<PlayerController>(player, p =>
            {
                p.stickImage = stickImage;
                p.stickCollider = collider;
                p.shieldCircle = Add<ShieldCircle>(shield);
                p.dot = DotPrefab();
                p.brickDestroyer = BrickDestroyerPrefab();
            });
            return player;
        }

        // The in-game canvas and its panels, each switched by InGameUIManager.ActivateInGamePanel.
        static void InGameUI()
        {
            GameObject ui = Obj("InGameUIManager", tag: "InGameUIPanels");
            Add<Canvas>(ui);
            Add<InGameUIManager>(ui, m =>
            {
                m.scorePanel = Obj("ScorePanel", ui);
                Add<ScoreBarPanel>(m.scorePanel);
                m.frozenTimeImage = Obj("FrozenTimeImage", ui, active: false);
                m.tutorialPanel = Panel("TutorialPanel", ui);
                Add<TutorialPanel>(m.tutorialPanel);
                m.marketPanel = SpellMarketPanel(ui, m);
                m.purchaseLifePanel = PurchaseLifePanel(ui, m);
                m.purchaseGemPanel = PurchaseGemPanel(ui, m);
                m.currentGemPanel = Obj("CurrentGemPanel", ui, active: false);
                Add<CurrentGemPanel>(m.currentGemPanel, c => c.currentGemText = Add<Text>(Obj("CurrentGemText", m.currentGemPanel)));
                m.gainedGiftPanel = Panel("GiftPanel", ui);
                m.spellSelectionPanel = SpellSelectionPanel(ui, m);
                m.spellsPanel = m.spellSelectionPanel.transform.Find("SpellsPanel").gameObject;
                m.youWinPanel = WinPanel(ui, m);
                m.pausePanel = Panel("PausePanel", ui);
                Add<PausePanel>(m.pausePanel);
                m.pauseButton = Obj("PauseButton", ui);
                m.lifePanel = Obj("LifePanel", ui);
                m.mainPanelCurrentLifeText = Add<Text>(Obj("CurrentLifeText", m.lifePanel));
                m.bonusLevelScorePanel = Obj("BonusLevelScorePanel", ui, active: false);
                m.bonusLevelScoreText = Add<Text>(Obj("BonusLevelScoreText", m.bonusLevelScorePanel));
                m.endlessLevelScorePanel = Obj("EndlessLevelScorePanel", ui, active: false);
                m.countDownText = Add<Text>(Obj("CountDownText", ui, active: false));
                m.bossLifePanel = Add<BossLifePanel>(Obj("BossLifePanel", ui, active: false));
            });
        }

        // Buying a life: a rewarded video (Pack1Button) or gems (Pack2Button).
        static GameObject PurchaseLifePanel(GameObject ui, InGameUIManager m)
        {
            GameObject panel = Panel("PurchaseLifePanel", ui);
            GameObject pack1 = Obj("Pack1Button", panel);
            Add<Button>(pack1);
            Add<Button>(Obj("Pack2Button", panel));
            Add<LifeMarketManager>(panel, l =>
            {
                l.inGameUIManager = m;
                l.purchaseLifePanelPack1CanvasGroup = Add<CanvasGroup>(pack1);
                l.neededGemToFullLife = Add<Text>(Obj("NeededGemToFullLife", panel));
            });
            return panel;
        }

        // The spell market: the three packs and the custom bundle, each button named as the market switches on it.
        static GameObject SpellMarketPanel(GameObject ui, InGameUIManager m)
        {
            GameObject panel = Panel("MarketPanel", ui);
            foreach (string name in new[] { "Pack1Button", "Pack2Button", "Pack3Button", "BuyCustom", "IncFireAmmo", "IncFireBall",
                "IncSlowDown", "DecFireAmmo", "DecFireBall", "DecSlowDown" })
                Add<Button>(Obj(name, panel));
            Add<SpellMarketManager>(panel, s => s.inGameUIManager = m);
            return panel;
        }

        // The store's gem packs: packs 1 and 2, and the one-off packs 7 and 8.
        static GameObject PurchaseGemPanel(GameObject ui, InGameUIManager m)
        {
            GameObject panel = Panel("PurchaseGemPanel", ui);
            Add<Button>(Obj("Pack1Button", panel));
            Add<Button>(Obj("Pack2Button", panel));
            Add<GemMarketManager>(panel, g =>
            {
                g.inGameUIManager = m;
                g.pack7Button = Add<Button>(Obj("Pack7Button", panel));
                g.pack8Button = Add<Button>(Obj("Pack8Button", panel));
            });
            return panel;
        }

        // The spells before a throw: buttons named as SpellSelected switches on them, each with its count
        // (in a box that hides at 0) and its buy button.
        static GameObject SpellSelectionPanel(GameObject ui, InGameUIManager m)
        {
            GameObject panel = Panel("SpellSelectionPanel", ui);
            GameObject spells = Obj("SpellsPanel", panel);
            Text Spell(string name, out GameObject buy)
            {
                GameObject button = Obj(name, spells);
                Add<Button>(button);
                buy = Obj(name + "Buy", button);
                return Add<Text>(Obj(name + "Count", Obj(name + "CountBox", button)));
            }
            Add<SpellSelectionPanel>(panel, s =>
            {
                s.inGameUIManager = m;
                s.fireAmmoSpellText = Spell("FireAmmo", out s.fireAmmoBuy);
                s.fireBallSpellText = Spell("FireBall", out s.fireBallBuy);
                s.slowDownSpellText = Spell("SlowDown", out s.slowDownBuy);
            });
            return panel;
        }

        // The won level: stars, the score, and the leaderboard that opens after them.
        static GameObject WinPanel(GameObject ui, InGameUIManager m)
        {
            GameObject panel = Panel("WinPanel", ui);
            GameObject leaderBoard = Obj("LeaderBoard", panel, active: false);
            Add<RectTransform>(leaderBoard);
            m.leaderboardCanvas = Add<Canvas>(leaderBoard);
            GameObject content = Obj("LeaderBoardContent", leaderBoard);
            Add<RectTransform>(content);
            GameObject viewPort = Obj("UsersViewPort", content);
            Add<RectTransform>(viewPort);
            GameObject users = Obj("UsersContentArea", viewPort);
            Add<RectTransform>(users);
            Add<UserChecker>(leaderBoard, u =>
            {
                u.userImage = UserImagePrefab();
                u.usersScrollView = content;
                u.usersViewPort = viewPort;
                u.usersContentArea = users;
            });
            GameObject gameWonBg = Obj("GameWonBg", panel);
            Add<CanvasGroup>(gameWonBg);
            Add<GameWonExecutions>(panel, g =>
            {
                g.leaderBoard = leaderBoard;
                g.gameWonBg = gameWonBg;
                g.star1 = Obj("Star1", Obj("StarSlot1", gameWonBg));
                g.star2 = Obj("Star2", Obj("StarSlot2", gameWonBg));
                g.star3 = Obj("Star3", Obj("StarSlot3", gameWonBg));
                g.levelCompleteTimeText = Add<Text>(Obj("LevelCompleteTimeText", gameWonBg));
                g.gameWonArmadilloPos = Obj("GameWonArmadilloPos", 0, 1, panel);
                g.starBg = Obj("StarBg", panel, active: false);
            });
            return panel;
        }
    }
}
