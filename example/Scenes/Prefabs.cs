// The start's prefabs for the levels: one brick or obstacle per ObstacleType, the pickups, the ball and the
// other templates that the game's managers instantiate and then read. `place NAME X Y` looks them up by name
// in Placeables; other files add theirs from a [ModuleInitializer] method (Placeables["NAME"] = ...).
using System;
using System.Collections.Generic;
using System.Linq;
using ARMDL.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        // What `place` can put into a level: the ObstacleType names, and the random life.
        public static readonly Dictionary<string, Func<GameObject>> Placeables = LevelPlaceables();

        static Dictionary<string, Func<GameObject>> LevelPlaceables()
        {
            var placeables = Enum.GetValues(typeof(ObstacleType)).Cast<ObstacleType>()
                .ToDictionary(t => t.ToString(), t => (Func<GameObject>)(() => BrickPrefab(t)));
            placeables["RandomLife"] = RandomLifePrefab;
            return placeables;
        }

        // A brick as the code reads it: a BrickManager of the type, the tag ObstacleManager sorts it by, a
        // sprite (its width sizes the shakes and blasts) and a collider one slot big (0.6 x 0.3).
        public static BrickManager BrickBody(GameObject p, ObstacleType type, string tag = "brick")
        {
            p.tag = tag;
            p.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            SpriteRenderer renderer = Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p, c => c.size = new Vector2(1, 0.5f));
            return Add<BrickManager>(p, b =>
            {
                b.obstacleType = type;
                b.brickCurrentSprite = renderer;
            });
        }

        public static GameObject BrickPrefab(ObstacleType type) => Prefab(type.ToString(), p =>
        {
            switch (type)
            {
                case ObstacleType.BOMB:
                    BrickBody(p, type, "Bomb");
                    break;
                case ObstacleType.BONUS:
                    BrickBody(p, type, "BonusBrick");
                    break;
                case ObstacleType.UNDESTRUCTIBLE:
                    BrickBody(p, type, "solid");
                    break;
                case ObstacleType.TOPBREAKABLE:
                    // The solid lower part takes hits from below and the sides; only the top reaches the brick.
                    BrickBody(p, type);
                    GameObject solid = Obj("TopBreakableSolidCollider", 0, -0.1f, p);
                    Add<BoxCollider2D>(solid, c => c.size = new Vector2(1, 0.3f));
                    break;
                case ObstacleType.SINGLEMONSTER:
                case ObstacleType.DOUBLEMONSTER:
                case ObstacleType.TRIPLEMONSTER:
                    // Two slots by two; breaking it lets out one, two or three monsters.
                    int monsters = type - ObstacleType.SINGLEMONSTER + 1;
                    BrickBody(p, type).monstersAfterDestroyed = Enumerable.Repeat(MonsterPrefab(), monsters).ToArray();
                    p.transform.localScale = new Vector3(1.2f, 1.2f, 1);
                    break;
                case ObstacleType.CANNON:
                    // One slot wide and two high, firing cannonballs downwards.
                    BrickBody(p, type).brickCannon = CannonballPrefab();
                    p.GetComponent<BoxCollider2D>().size = new Vector2(1, 1);
                    break;
                default:
                    SpecialBrick(BrickBody(p, type));
                    break;
            }
        });

        static GameObject MonsterPrefab() => Prefab("Monster", p => OpponentBody(p));

        // A monster or a minion: it walks between the obstacles (its Animator goes back to Walk after a clip, as
        // the controller does) and shows its life bar after a hit.
        static OpponentManager OpponentBody(GameObject p)
        {
            p.tag = "Monster";
            p.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p);
            GameObject lifeBar = Obj("MinionLifeBar", p, active: false);
            GameObject deadEffect = Obj("MonsterDeadEffect", p, active: false);
            return Add<OpponentManager>(p, o =>
            {
                o.characterAnimator = Add<Animator>(p, a => a.entryState = "Walk");
                o.minionLifeBar = lifeBar;
                o.minionLifeBarFront = Obj("MinionLifeBarFront", lifeBar);
                o.monsterDeadEffect = Add<ParticleSystem>(deadEffect);
                o.moveStrictions = new[] { MoveDirection.Left, MoveDirection.Right, MoveDirection.Up, MoveDirection.Down };
            });
        }

        static GameObject CannonballPrefab() => Prefab("Cannonball", p => Projectile(p, "Cannonball", 0.2f));

        // A projectile: a small round trigger that flies by its rigidbody.
        public static void Projectile(GameObject p, string tag, float size, float gravity = 0)
        {
            p.tag = tag;
            p.transform.localScale = new Vector3(size, size, 1);
            Add<Rigidbody2D>(p, r => r.gravityScale = gravity);
            Add<CircleCollider2D>(p, c => c.isTrigger = true);
            Add<SpriteRenderer>(p);
        }

        static GameObject BrickDestroyerPrefab() => Prefab("BrickDestroyer", p =>
        {
            p.tag = "BrickDestroyer";
            p.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            Add<CircleCollider2D>(p, c => c.isTrigger = true);
            Add<SpriteRenderer>(p);
        });

        static GameObject DotPrefab() => Prefab("Dot", p => Add<SpriteRenderer>(p));

        // The ball: the scene's ball and the triple-ball bonus are copies of it.
        public static GameObject BallPrefab() => Prefab("Ball", p =>
        {
            p.tag = "Ball";
            p.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            Rigidbody2D body = Add<Rigidbody2D>(p, r => r.gravityScale = 0);
            Add<CircleCollider2D>(p, c => c.sharedMaterial = new PhysicsMaterial2D { name = "BallBounce", bounciness = 1 });
            SpriteRenderer renderer = Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<ZoomArmadilloToCamera>(p);
            Add<BallController>(p, b =>
            {
                b.ballRigidbody = body;
                b.ballRenderer = renderer;
                b.ballRadius = 0.15f;
                b.ballShadow = Add<ParticleSystem>(Obj("BallShadow", p));
                b.ballCurveStars = Add<ParticleSystem>(Obj("BallCurveStars", p));
                b.ballReadyEffect = Obj("BallReadyEffect", p);
                b.ballCollideEffect = new[] { Prefab("BallCollideEffect", e => Add<ParticleSystem>(e)) };
            });
        });

        // A pickup that a ball hit collects: its trigger is smaller than a slot, so the gem fits an empty one.
        static GameObject RandomGemPrefab() => Prefab("RandomGem", p =>
        {
            BoxCollider2D collider = Add<BoxCollider2D>(p, c => { c.size = new Vector2(0.4f, 0.25f); c.isTrigger = true; });
            SpriteRenderer renderer = Add<SpriteRenderer>(p);
            Add<RandomGemController>(p, g =>
            {
                g.gemCollider = collider;
                g.gemRenderer = renderer;
                g.gemBg = Obj("GemBg", p);
                g.completeBonus = Add<ParticleSystem>(Obj("CompleteBonus", p));
            });
        });

        static GameObject RandomLifePrefab() => Prefab("RandomLife", p =>
        {
            BoxCollider2D collider = Add<BoxCollider2D>(p, c => { c.size = new Vector2(0.4f, 0.25f); c.isTrigger = true; });
            SpriteRenderer renderer = Add<SpriteRenderer>(p);
            Add<RandomLifeController>(p, l =>
            {
                l.lifeCollider = collider;
                l.lifeRenderer = renderer;
                l.lifeBg = Obj("LifeBg", p);
                l.completeBonus = Add<ParticleSystem>(Obj("CompleteBonus", p));
            });
        });

        // The player's animations at the start and the end of a level.
        static GameObject InGameAnimationsPrefab() => Prefab("InGameAnimations", p =>
        {
            Add<InGameAnimations>(p, a =>
            {
                a.armSkateAnim = Add<Animator>(Obj("ArmSkateAnim", p, active: false));
                a.armGameWonAnim = Add<Animator>(Obj("ArmGameWonAnim", p, active: false));
                a.armStartingAnim = Add<Animator>(Obj("ArmStartingAnim", p, active: false));
                a.armSpawningParticle = Obj("ArmSpawningParticle", p, active: false);
            });
        });

        // BonusManager's bonuses, in the order GetRandomBonus reads them (FIREAMMO first, then FIREBALL).
        static GameObject[] BonusPrefabs()
        {
            BonusTypes[] order =
            {
                BonusTypes.FIREAMMO, BonusTypes.FIREBALL, BonusTypes.SLOWDOWN, BonusTypes.TINYBAR, BonusTypes.LIFE, BonusTypes.TRIPLEBALL,
                BonusTypes.RANDOMBOMB, BonusTypes.MAXIBAR, BonusTypes.SHIELD, BonusTypes.HELPERCANNON, BonusTypes.WALL,
            };
            return order.Select(t => Prefab("Bonus" + t, p =>
            {
                p.tag = "Bonus";
                p.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                Add<Rigidbody2D>(p, r => r.gravityScale = 0.3f);
                Add<BoxCollider2D>(p, c => c.isTrigger = true);
                Add<SpriteRenderer>(p);
                Add<BonusProperties>(p, b => b.bonusType = t);
            })).ToArray();
        }

        static GameObject FireAmmoPrefab() => Prefab("FireAmmo", p =>
        {
            p.tag = "FireAmmo";
            p.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            Add<Rigidbody2D>(p, r => r.gravityScale = 0);
            Add<BoxCollider2D>(p, c => c.isTrigger = true);
            Add<SpriteRenderer>(p);
        });

        // A leaderboard row.
        static GameObject UserImagePrefab() => Prefab("UserImage", p =>
        {
            Add<RectTransform>(p);
            Add<UserInfo>(p, u =>
            {
                u.thisImage = Add<Image>(p);
                u.profileBackground = Add<Image>(Obj("ProfileBackground", p));
                u.userNameText = Add<Text>(Obj("UserNameText", p));
                u.userScoreText = Add<Text>(Obj("UserScoreText", p));
                u.userDefaultRankText = Add<Text>(Obj("UserDefaultRankText", p));
            });
        });

        // The kept GameManager's prefabs, set again for each level.
        static void GameManagerPrefabs(GameManager gm)
        {
            gm.simpleBrick = BrickPrefab(ObstacleType.SINGLE);
            gm.randomGem = RandomGemPrefab();
            gm.inGameAnimations = InGameAnimationsPrefab();
            // The scene leaves levelDesigner empty (only the designer's scene has one), so INVISIBLE bricks
            // hide: a missing reference, which the placeholders pass over.
            gm.levelDesigner = new GameObject("Missing");
            UnityEngine.Object.DestroyImmediate(gm.levelDesigner);
        }
    }
}
