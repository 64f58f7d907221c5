// The modes' parts of the level scenes: what an Act scene holds besides its bricks on a bonus level (the
// bonus manager, its bar and the "+N" text) and on a boss level (the act's boss and its minions), and the
// endless scenes Level0 and Level02..Level04 (the brick spawner, the endless bricks and the score).
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // The Act builder's level: its bricks (a bonus level starts empty unless bricks are placed), then the
        // bonus or boss parts that the level table asks for.
        public static void LevelParts(GameObject obstacleManager)
        {
            LevelParameters.Level level = LevelParameters.Instance?.levels[Game().currentLevel];
            if (level == null || !level.IsBonusLevel || Placements.Count > 0) Bricks(obstacleManager);
            if (level != null && level.IsBonusLevel) BonusLevel(obstacleManager);
            if (level != null && level.IsBossLevel) BossLevel(obstacleManager.transform.parent.gameObject, level.LevelNo);
        }

        // Bricks are thrown in one at a time; each destroyed one shows a "+N" that floats away.
        static void BonusLevel(GameObject obstacleManager)
        {
            obstacleManager.GetComponent<ObstacleManager>().bonusText = BonusTextPrefab();
            GameObject root = Obj("BonusLevelManager");
            Add<BonusLevelManager>(root, b =>
            {
                b.brickList = new[] { BrickPrefab(ObstacleType.SINGLE), BrickPrefab(ObstacleType.DOUBLE), BrickPrefab(ObstacleType.TRIPLE) };
                b.spawningPoint = Add<ParticleSystem>(Obj("SpawningPoint", root));
            });
            GameObject bar = Obj("BonusLevelBar", root);
            Add<BonusLevelBar>(bar, b =>
            {
                b.bonusBar = Add<RectTransform>(bar, r => r.sizeDelta = new Vector2(40, 300));
                b.bonusBarImage = Add<Image>(Obj("BonusBarImage", bar));
                b.bonusBarSparkle = Obj("BonusBarSparkle", bar);
                b.star1Limit = Obj("Star1Limit", bar);
                b.star2Limit = Obj("Star2Limit", bar);
                b.star3Limit = Obj("Star3Limit", bar);
            });
        }

        static GameObject BonusTextPrefab() => Prefab("BonusText", p =>
        {
            Add<TextMesh>(p);
            Add<BonusLevelTextAnims>(p);
        });

        // The act's boss below the bricks and two minions below it, all tagged Monster. Acts 1 to 5 and level
        // 165 have a boss of BossManager's kind (the act's BossType, with the act's ActNBoss); level 180 has
        // Act6Boss. The boss casts as soon as the interval has passed (canAttack).
        static void BossLevel(GameObject level, int levelNo)
        {
            int act = (levelNo - 1) / 30 + 1;
            GameObject boss = Obj("Boss", 0, 1.8f, level, "Monster");
            boss.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            Add<SpriteRenderer>(boss, s => s.sprite = new Sprite { name = "Act" + act + "Boss" });
            Add<BoxCollider2D>(boss);
            ParticleSystem deadEffect = Add<ParticleSystem>(Obj("BossDeadEffect", boss, active: false));
            if (levelNo == 180)
            {
                Add<Animator>(boss);
                Add<LineRenderer>(Obj("SonicBeam", boss), l => l.positionCount = 2);
                Add<Act6Boss>(boss, b =>
                {
                    b.life = 10;
                    b.spell = SpellPrefab();
                    b.monsterDeadEffect = deadEffect;
                });
            }
            else
            {
                OpponentManager opponent = Add<OpponentManager>(boss, o =>
                {
                    o.isBoss = true;
                    o.life = 10;
                    o.characterAnimator = Add<Animator>(boss, a => a.entryState = "Walk");
                    o.monsterDeadEffect = deadEffect;
                    o.moveStrictions = new[] { MoveDirection.Left, MoveDirection.Right };
                });
                Add<BossManager>(boss, b =>
                {
                    b.bossType = (BossType)(act - 1);
                    b.opponentManager = opponent;
                    b.canAttack = true;
                    b.spell = SpellPrefab();
                    b.monsterToCreate = MinionPrefab();
                    b.bossPlanet = Obj("BossPlanet", boss);
                });
                switch (act)
                {
                    case 1: Add<Act1Boss>(boss); break;
                    case 2: Add<Act2Boss>(boss); break;
                    case 3: Add<Act3Boss>(boss); break;
                    case 4: Add<Act4Boss>(boss); break;
                    case 5: Add<Act5Boss>(boss); break;
                }
            }
            for (int i = 0; i < 2; i++)
            {
                GameObject minion = Object.Instantiate(MinionPrefab(), level.transform);
                minion.name = "Minion" + (i + 1);
                minion.transform.position = new Vector3(i == 0 ? -1.5f : 1.5f, 0.5f, 0);
            }
        }

        // A minion: three hits, its life bar shown for a second after each.
        static GameObject MinionPrefab() => Prefab("Minion", p => OpponentBody(p).life = 3);

        // A boss's spell: it slows the stick that it reaches.
        static GameObject SpellPrefab() => Prefab("Spell", p => Projectile(p, "Fireball", 0.3f));

        // The endless courses: the obstacle manager at the origin (the bricks step down in its local space),
        // the spawner, which lays five rows and then a row at each interval, faster after 30, 60, 90 and 120 s
        // of play, and the live and best score on the endless score panel. `place EndlessBOMB X Y` and the
        // like put endless bricks into the course besides the spawned ones.
        [Scene("Level0", "Level02", "Level03", "Level04")]
        static void Endless()
        {
            LevelSkeleton(() =>
            {
                GameObject manager = ObstacleManager(null);
                if (Placements.Count > 0) Bricks(manager);
                Add<EndlessLevelBrickSpawner>(Obj("EndlessLevelBrickSpawner"), s =>
                {
                    s.bricksToSpawn = EndlessTypes.Select(EndlessBrickPrefab).ToArray();
                    s.bricksFallSpeedChages = new[] { 30f, 60f, 90f, 120f };
                });
            });
            GameObject panel = Object.FindObjectOfType<InGameUIManager>().endlessLevelScorePanel;
            Add<EndlessLevelScoreManager>(panel, s =>
            {
                s.scoreText = Add<Text>(Obj("EndlessScoreText", panel));
                s.bestScoreText = Add<Text>(Obj("EndlessBestScoreText", panel));
            });
        }

        static readonly ObstacleType[] EndlessTypes = { ObstacleType.SINGLE, ObstacleType.DOUBLE, ObstacleType.TRIPLE, ObstacleType.BOMB, ObstacleType.BONUS };

        [ModuleInitializer]
        internal static void EndlessPlaceables()
        {
            foreach (ObstacleType t in EndlessTypes) Placeables["Endless" + t] = () => EndlessBrickPrefab(t);
        }

        // An endless brick: one slot wide and as high, so the rows it steps down by touch; the locks show the
        // hits left.
        static GameObject EndlessBrickPrefab(ObstacleType type) => Prefab("Endless" + type, p =>
        {
            p.tag = type == ObstacleType.BOMB ? "Bomb" : type == ObstacleType.BONUS ? "BonusBrick" : "brick";
            p.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            SpriteRenderer renderer = Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p);
            Add<EndlessLevelBrickManager>(p, b =>
            {
                b.obstacleType = type;
                b.brickCurrentSprite = renderer;
                b.doubleLock = Obj("DoubleLock", p, active: false);
                b.tripleLock = Obj("TripleLock", p, active: false);
                b.fourthLock = Obj("FourthLock", p, active: false);
            });
        });
    }
}
