// The start's special bricks, hazards and switches: each with the children, components and references
// its script reads. The special ObstacleType bricks get their script from SpecialBrick (called by BrickPrefab);
// the others are placeables of their own, and the parallel universe is built around the level's obstacle manager.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Start
{
    public static partial class Scenes
    {
        // `place NAME X Y` for what is built beside the level's obstacle manager rather than inside it.
        public static readonly Dictionary<string, Action<GameObject, Vector3>> BesideObstacles = new Dictionary<string, Action<GameObject, Vector3>>
        {
            ["ParallelUniverse"] = ParallelUniverse,
        };

        /// <summary>
        /// Runs once as the module initializes, ahead of the scene builders, so the run's `place
        /// NAME X Y` lines can find these names. Each entry stores the making method, not a built
        /// object, so Bricks builds through it at each lookup and instantiates the result under the
        /// obstacle manager. Bricks checks BesideObstacles first and only then indexes Placeables,
        /// so a name in neither throws KeyNotFoundException. Assigning by indexer replaces any
        /// earlier entry under the same key rather than failing. The "Endless..." keys from
        /// EndlessPlaceables cannot clash with these.
        /// </summary>
        [ModuleInitializer]
        internal static void ObstaclePlaceables()
        {
            // Bricks made of several bricks.
            Placeables["MovingBrick"] = MovingBrickPrefab;
            // These makers assemble their parts from BrickBody and BrickPrefab, so each placed
            // group comes with ready bricks as children.
            Placeables["RotatingBricks"] = RotatingBricksPrefab;
            Placeables["ShiftBricks"] = ShiftBricksPrefab;
            Placeables["ShiftSpawner"] = ShiftSpawnerPrefab;
            Placeables["BrickSpawner"] = BrickSpawnerPrefab;
            // Hazards.
            Placeables["LaserBeam"] = LaserBeamPrefab;
            Placeables["Fan"] = FanPrefab;
            Placeables["FireCircle"] = FireCirclePrefab;
            Placeables["FireMissileLauncher"] = FireMissileLauncherPrefab;
            Placeables["MeteorStorm"] = MeteorStormPrefab;
            Placeables["SpaceRockSpawner"] = SpaceRockSpawnerPrefab;
            Placeables["BlackHole"] = BlackHolePrefab;
            Placeables["Portals"] = PortalsPrefab;
            Placeables["IceArea"] = IceAreaPrefab;
            Placeables["SlowDownArea"] = SlowDownAreaPrefab;
            Placeables["Vortex"] = VortexPrefab;
            Placeables["DistanceVortex"] = DistanceVortexPrefab;
            Placeables["Twirl"] = TwirlPrefab;
            Placeables["Arrow"] = ArrowPrefab;
            Placeables["TriangleJumper"] = TriangleJumperPrefab;
            Placeables["HelperCircle"] = HelperCirclePrefab;
            Placeables["BallDestroyer"] = BallDestroyerPrefab;
            Placeables["LockedArea"] = LockedAreaPrefab;
            // Switches.
            Placeables["GravitySwitch"] = GravitySwitchPrefab;
            Placeables["ReverseControlSwitch"] = ReverseControlSwitchPrefab;
            Placeables["RotateScreenSwitch"] = RotateScreenSwitchPrefab;
            // What curses the stick: the hazards' projectiles and the fire brick's lava.
            Placeables["Lava"] = LavaPrefab;
            Placeables["FireMissle"] = FireMisslePrefab;
            Placeables["SpaceRock"] = SpaceRockPrefab;
            Placeables["Meteor"] = MeteorPrefab;
            Placeables["FireCircleBall"] = FireCircleBallPrefab;
            Placeables["Cannonball"] = CannonballPrefab;
        }

        // An effect that plays and goes away by itself.
        static GameObject Effect(string name) => Prefab(name, p =>
        {
            // Effect only names the prefab and gives it these two components; each caller chooses
            // the name.
            Add<ParticleSystem>(p);
            Add<MiscManager>(p);
        });

        /// <summary>
        /// Returns the child, not the renderer, so callers can go on adding colliders or moving it.
        /// The sprite is a fresh empty Sprite.
        /// </summary>
        static GameObject Pictured(string name, GameObject parent) => Add<SpriteRenderer>(Obj(name, parent), s => s.sprite = new Sprite()).gameObject;

        // The script of a special ObstacleType brick, with what it reads.
        static void SpecialBrick(BrickManager brick)
        {
            // Scripts go on the brick's own object, except in the satellite case, whose script
            // sits on a child.
            GameObject p = brick.gameObject;
            // The switch has no default: any other ObstacleType leaves the brick as it is, with no
            // special script.
            switch (brick.obstacleType)
            {
                case ObstacleType.FIREBRICK:
                    Add<FireBrick>(p, f =>
                    {
                        f.fireExplosion = Effect("FireExplosion");
                        f.fireBrickLava = LavaPrefab();
                        f.isSlidingDown = true;
                    });
                    break;
                case ObstacleType.ICEBRICK:
                    // Its neighbours become frozen bricks: ice bricks that do not freeze others.
                    Add<IceBrick>(p, i =>
                    {
                        i.iceExplosion = Effect("IceExplosion");
                        // The frozen-brick prefab gets only BrickBody with ICEBRICK here. The ice
                        // script itself is added in this method, not by BrickBody.
                        i.iceBrick = Prefab("FrozenBrick", f => BrickBody(f, ObstacleType.ICEBRICK));
                    });
                    break;
                case ObstacleType.LIGHNINGBRICK:
                    Add<LighningBrick>(p, l => l.spawningEffect = Effect("LightningEffect"));
                    break;
                case ObstacleType.SPACEBRICK:
                case ObstacleType.SPACESCALINGBRICK:
                    // The only child is the effect, which has no sprite renderer.
                    ParticleSystem effect = Add<ParticleSystem>(Obj("BrickEffect", p));
                    Add<SpaceBrick>(p, s =>
                    {
                        // Both space types share one script. The two flags tell them apart:
                        // SPACEBRICK sets only the visibility flag, and SPACESCALINGBRICK sets
                        // only the scaling flag, so exactly one is true.
                        s.isChangingVisibilityBrick = brick.obstacleType == ObstacleType.SPACEBRICK;
                        s.isScalingBrick = brick.obstacleType == ObstacleType.SPACESCALINGBRICK;
                        // This reads the BoxCollider2D already on the brick. If none had been
                        // added before SpecialBrick runs, GetComponent gives null and the field
                        // stays empty.
                        s.brickCollider = p.GetComponent<BoxCollider2D>();
                        s.brickEffect = effect;
                    });
                    break;
                case ObstacleType.SATELLITEBRICK:
                    // The satellite is a child with its own circle collider. Its local position
                    // and scale are relative to the brick, so it moves with it.
                    GameObject satellite = Pictured("Satellite", p);
                    satellite.transform.localPosition = new Vector3(0, 1, 0);
                    satellite.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                    Add<CircleCollider2D>(satellite);
                    // The script lives on the satellite, with parentBrick pointing back at the
                    // brick it circles.
                    Add<SatelliteBrick>(satellite, s => s.parentBrick = p);
                    break;
                case ObstacleType.SPACESPAWNERBRICK:
                    Add<SpaceSpawnerBrick>(p, s =>
                    {
                        // The spawner gets its own three prefabs, in the order SINGLE, DOUBLE,
                        // TRIPLE.
                        s.bricksToSpawn = new[] { BrickPrefab(ObstacleType.SINGLE), BrickPrefab(ObstacleType.DOUBLE), BrickPrefab(ObstacleType.TRIPLE) };
                        s.spawningEffect = Effect("SpawningEffect");
                    });
                    break;
                case ObstacleType.LASERBEAMBRICK:
                    // Two positions give the beam one start point and one end point. It is the
                    // same shape as the boss's SonicBeam in BossLevel.
                    Add<LineRenderer>(Obj("SonicBeam", p), l => l.positionCount = 2);
                    Add<LaserBeamBrick>(p);
                    break;
            }
        }

        // A row of three bricks that moves from wall to wall.
        static GameObject MovingBrickPrefab() => Prefab("MovingBrick", p =>
        {
            p.tag = "MovingBrick";
            // x = 0.6 * (i - 1): for i = 0, 1, 2 that gives -0.6, 0 and 0.6. These are three
            // touching slots of the same 0.6 pitch as DefaultRow, centred on the parent.
            for (int i = 0; i < 3; i++) BrickBody(Obj("RowBrick" + (i + 1), 0.6f * (i - 1), 0, p), ObstacleType.SINGLE);
            Add<MovingBrick>(p);
        });

        // Four bricks around a centre that turns, and refills an emptied place every 5 s.
        static GameObject RotatingBricksPrefab() => Prefab("RotatingBricks", p =>
        {
            p.tag = "MovingBrick";
            // The places run above, right, below, left, each 0.6 from the centre, and
            // RingBrick1..4 follow that order.
            Vector2[] places = { new Vector2(0, 0.6f), new Vector2(0.6f, 0), new Vector2(0, -0.6f), new Vector2(-0.6f, 0) };
            for (int i = 0; i < places.Length; i++) BrickBody(Obj("RingBrick" + (i + 1), places[i].x, places[i].y, p), ObstacleType.SINGLE);
            Add<RotatingBricks>(p, r =>
            {
                r.isSpawningBrick = true;
                r.brickToSpawn = BrickPrefab(ObstacleType.SINGLE);
            });
        });

        // A chain of three linked bricks, the line between them and the glow on the current one.
        static GameObject ShiftBricksPrefab() => Prefab("ShiftBricks", p =>
        {
            p.tag = "ShiftBrick";
            var linked = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                // For i = 0, 1, 2 the positions are (-0.6, -0.3), (0, 0) and (0.6, 0.3): a rising
                // diagonal, each brick one slot right and half a slot up.
                GameObject brick = Obj("ChainBrick" + (i + 1), 0.6f * (i - 1), 0.3f * (i - 1), p);
                BrickBody(brick, ObstacleType.SHIFTUNDESTRUCTABLE);
                // linkedBricks keeps the same order, ChainBrick1 to ChainBrick3.
                linked.Add(brick);
            }
            Add<LineRenderer>(p);
            Add<ShiftBrickParent>(p, s =>
            {
                s.linkedBricks = linked;
                s.brickBreakEffect = Effect("BrickBreakEffect");
                // The glow prefab carries only a sprite renderer, with no collider, so it cannot
                // be hit.
                s.shiftBrickGlow = Prefab("ShiftBrickGlow", g => Add<SpriteRenderer>(g));
            });
        });

        // The shifting brick: each time it breaks, it leaves a solid block and comes back one width lower.
        static GameObject ShiftSpawnerPrefab() => Prefab("ShiftSpawner", p =>
        {
            p.tag = "ShiftBrick";
            // The first shifting brick is built in place as a child. newBrick below uses the same
            // body method, so the replacement matches it part for part.
            ShiftingBrickBody(Obj("ShiftingBrick", p));
            Add<ShiftSpawnerBrickParent>(p, s =>
            {
                s.currentPos = ShiftSpawnerBrickParent.ShiftPos.BOTTOM;
                s.shiftCount = 2;
                s.undestructableBrick = BrickPrefab(ObstacleType.UNDESTRUCTIBLE);
                s.newBrick = Prefab("ShiftingBrick", ShiftingBrickBody);
                s.brickBreakEffect = Effect("BrickBreakEffect");
            });
        });

        static void ShiftingBrickBody(GameObject p)
        {
            // At scale 0.6, the collider of 1 x 0.5 covers 0.6 x 0.3 in the world, the size of one
            // DefaultRow slot.
            p.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p, c => c.size = new Vector2(1, 0.5f));
            Add<ShiftingBrick>(p);
        }

        // It throws bricks into empty slots until the ball hits it.
        static GameObject BrickSpawnerPrefab() => Prefab("BrickSpawner", p =>
        {
            // Scaled like the other one-slot bricks. Its two prefabs let it throw single and
            // double bricks only.
            p.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p);
            Add<BrickSpawner>(p, b => b.bricksToSpawn = new[] { BrickPrefab(ObstacleType.SINGLE), BrickPrefab(ObstacleType.DOUBLE) });
        });

        // The emitter and its beam, whose sprite starts at the emitter and runs along its right.
        static GameObject LaserBeamPrefab() => Prefab("LaserBeam", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            GameObject laser = Obj("Laser", p);
            // The bounds are centred at x 0.5 and 1 wide, so the sprite covers local x 0 to 1. The
            // collider's offset of 0.5 and width of 1 cover the same span, and both start at the
            // emitter's centre.
            SpriteRenderer beam = Add<SpriteRenderer>(laser, s => s.sprite = new Sprite { bounds = new Bounds(new Vector3(0.5f, 0, 0), new Vector3(1, 0.1f, 0)) });
            Add<BoxCollider2D>(laser, c => { c.size = new Vector2(1, 0.1f); c.offset = new Vector2(0.5f, 0); });
            Add<LaserBeam>(p, l =>
            {
                l.sR = beam;
                l.laser = laser;
                // The renderer and its object are handed over separately: sR for the beam's
                // sprite, laser for the object itself.
                l.isLaserRotating = true;
            });
        });

        // Two blades across each other.
        static GameObject FanPrefab() => Prefab("Fan", p =>
        {
            // Both blades have a collider of 1.5 x 0.15. Blade1 keeps no rotation and Blade2 is
            // turned 90 degrees, which makes a plus shape 1.5 across.
            Add<BoxCollider2D>(Obj("Blade1", p), c => c.size = new Vector2(1.5f, 0.15f));
            GameObject blade = Obj("Blade2", p);
            blade.transform.localEulerAngles = new Vector3(0, 0, 90);
            Add<BoxCollider2D>(blade, c => c.size = new Vector2(1.5f, 0.15f));
            Add<FanRotate>(p);
        });

        static GameObject FireCirclePrefab() => Prefab("FireCircle", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            // Radius 0.3 about the centre; its fire ball is the FireCircleBall prefab registered
            // above.
            Add<CircleCollider2D>(p, c => c.radius = 0.3f);
            Add<FireCircleController>(p, f => f.fireBall = FireCircleBallPrefab());
        });

        static GameObject FireCircleBallPrefab() => Prefab("FireCircleBall", p => Projectile(p, "FireCircle", 0.3f));

        static GameObject FireMissileLauncherPrefab() => Prefab("FireMissileLauncher", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<FireMissileLauncher>(p, f => f.fireMissle = FireMisslePrefab());
        });

        // Heavy enough that the launcher's push (4500 by default) sends it at 6 units a second.
        static GameObject FireMisslePrefab() => Prefab("FireMissle", p =>
        {
            p.tag = "Fireball";
            p.transform.localScale = new Vector3(0.3f, 0.3f, 1);
            // A gravity scale of 0 keeps it from falling, so it flies only where the push sends
            // it. The trigger collider reports overlaps without a physical bounce.
            Add<Rigidbody2D>(p, r => { r.gravityScale = 0; r.mass = 15; });
            Add<BoxCollider2D>(p, c => c.isTrigger = true);
            Add<SpriteRenderer>(p);
            Add<FireMissle>(p, f => f.explosion = Effect("MissileExplosion"));
        });

        static GameObject MeteorStormPrefab() => Prefab("MeteorStorm", p => Add<MeteorStorm>(p, m => m.singleMeteor = MeteorPrefab()));

        // A meteor keeps the storm's throw; a space rock falls from its spawner.
        static GameObject MeteorPrefab() => Prefab("Meteor", p => RockBody(p, 0));
        static GameObject SpaceRockPrefab() => Prefab("SpaceRock", p => RockBody(p, 0.3f));

        static void RockBody(GameObject p, float gravity)
        {
            // Meteors and space rocks differ only in the gravity passed on here, plus the prefab
            // name; both explode through the same SpaceRock script.
            Projectile(p, "Rock", 0.3f, gravity);
            Add<SpaceRock>(p, s => s.explosionEffect = Effect("RockExplosion"));
        }

        static GameObject SpaceRockSpawnerPrefab() => Prefab("SpaceRockSpawner", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            // The spawner keeps its own SpaceRock prefab, the same one placed under "SpaceRock".
            Add<SpaceRockSpawner>(p, s => s.spaceRock = SpaceRockPrefab());
        });

        // A moving black hole: the ball comes back at a random place, where the spawn point shows.
        static GameObject BlackHolePrefab() => Prefab("BlackHole", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<CircleCollider2D>(p, c => c.isTrigger = true);
            // The spawn point is a child particle system, so it moves with the hole.
            Add<BlackHoleManager>(p, b => b.spawnPoint = Add<ParticleSystem>(Obj("SpawnPoint", p)));
        });

        // Two portals 2 apart, each leading to the other.
        static GameObject PortalsPrefab() => Prefab("Portals", p =>
        {
            // The portals sit at x -1 and 1, two apart. Both are built first because each link
            // needs the other's component. The link runs both ways.
            PortalManager a = Portal("PortalA", -1, p), b = Portal("PortalB", 1, p);
            a.linkedPortal = b;
            b.linkedPortal = a;
        });

        static PortalManager Portal(string name, float x, GameObject parent)
        {
            GameObject portal = Obj(name, x, 0, parent);
            Add<SpriteRenderer>(portal, s => s.sprite = new Sprite());
            Add<CircleCollider2D>(portal, c => c.isTrigger = true);
            return Add<PortalManager>(portal);
        }

        static GameObject IceAreaPrefab() => Prefab("IceArea", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            // A 2 x 1 trigger: the ball passes through and the area only reports the overlap.
            Add<BoxCollider2D>(p, c => { c.size = new Vector2(2, 1); c.isTrigger = true; });
            Add<IceAreaManager>(p);
        });

        static GameObject SlowDownAreaPrefab() => Prefab("SlowDownArea", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            // The same kind of trigger, 5 wide. Its explosion effect is its own prefab.
            Add<BoxCollider2D>(p, c => { c.size = new Vector2(5, 1); c.isTrigger = true; });
            Add<SlowDownAreaController>(p, s => s.slowDownExplosion = Effect("SlowDownExplosion"));
        });

        // The screen effects: each puts its Vortex or Twirl on the camera, centred on itself.
        static GameObject VortexPrefab() => Prefab("Vortex", p => Add<VertexObstacle>(p));
        static GameObject DistanceVortexPrefab() => Prefab("DistanceVortex", p => Add<DistanceVortexObstacle>(p));
        static GameObject TwirlPrefab() => Prefab("Twirl", p => Add<TwirlObstalce>(p));

        // The arrow points down: its area pushes what stays in it along the arrow.
        static GameObject ArrowPrefab() => Prefab("Arrow", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            GameObject area = Obj("ArrowArea", p);
            // The script and the 1 x 2 trigger sit on the child area, while the arrow's sprite
            // stays on the parent.
            Add<BoxCollider2D>(area, c => { c.size = new Vector2(1, 2); c.isTrigger = true; });
            Add<ArrowManager>(area);
        });

        static GameObject TriangleJumperPrefab() => Prefab("TriangleJumper", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<PolygonCollider2D>(p);
            Add<TriangleJumper>(p);
        });

        static GameObject HelperCirclePrefab() => Prefab("HelperCircle", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<CircleCollider2D>(p);
            Add<HelperCircleRotate>(p);
        });

        static GameObject BallDestroyerPrefab() => Prefab("BallDestroyer", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<CircleCollider2D>(p, c => c.isTrigger = true);
            Add<BallDestroyer>(p, b =>
            {
                b.followSpeed = 1;
                b.throwForce = 1.5f;
            });
        });

        // A button that lets the chain above it fall.
        static GameObject LockedAreaPrefab() => Prefab("LockedArea", p =>
        {
            GameObject chain = Pictured("Chain", p);
            chain.transform.localPosition = new Vector3(0, 1, 0);
            Add<BoxCollider2D>(chain, c => c.size = new Vector2(0.2f, 1.5f));
            // FreezeAll stops every move and turn of the chain, so it hangs still until its
            // constraints change. The button holds this body as connectedChain.
            Rigidbody2D body = Add<Rigidbody2D>(chain, r => r.constraints = RigidbodyConstraints2D.FreezeAll);
            // No connected body is set, so the hinge holds the chain to a fixed point in the
            // world.
            Add<HingeJoint2D>(chain);
            GameObject button = Pictured("LockButton", p);
            Add<BoxCollider2D>(button, c => c.size = new Vector2(0.5f, 0.5f));
            Add<LockedAreaButton>(button, l =>
            {
                l.connectedChain = body;
                l.unlockedEffect = Add<ParticleSystem>(Obj("UnlockedEffect", button));
            });
        });

        static GameObject GravitySwitchPrefab() => Prefab("GravitySwitch", p =>
        {
            // The switch keeps its own trigger collider and the child's image, the two parts it is
            // given to change.
            BoxCollider2D collider = Add<BoxCollider2D>(p, c => { c.size = new Vector2(0.5f, 0.5f); c.isTrigger = true; });
            SpriteRenderer image = Add<SpriteRenderer>(Obj("GravityImage", p), s => s.sprite = new Sprite());
            Add<GravitySwitch>(p, g =>
            {
                g.thisImage = image;
                g.currentCollider = collider;
            });
        });

        static GameObject ReverseControlSwitchPrefab() => Prefab("ReverseControlSwitch", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p, c => { c.size = new Vector2(0.5f, 0.5f); c.isTrigger = true; });
            Add<ReverseControlSwitch>(p);
        });

        static GameObject RotateScreenSwitchPrefab() => Prefab("RotateScreenSwitch", p =>
        {
            Add<SpriteRenderer>(p, s => s.sprite = new Sprite());
            Add<BoxCollider2D>(p, c => { c.size = new Vector2(0.5f, 0.5f); c.isTrigger = true; });
            Add<RotateScreenSwitch>(p);
        });

        // The fire brick's lava, which falls on the stick.
        static GameObject LavaPrefab() => Prefab("Lava", p =>
        {
            p.tag = "Lava";
            p.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            // A gravity scale of 0.3 makes the lava fall slowly. At scale 0.6, the collider of 1 x
            // 0.5 spans 0.6 x 0.3, one brick's footprint, as a trigger.
            Add<Rigidbody2D>(p, r => r.gravityScale = 0.3f);
            Add<BoxCollider2D>(p, c => { c.size = new Vector2(1, 0.5f); c.isTrigger = true; });
            Add<SpriteRenderer>(p);
        });

        // Two universes in one level: the level's obstacle manager is the first; once it is cleared, the
        // portal universe opens, and the portal swaps to the second universe's obstacles (three bricks
        // waiting above the screen). The portal stands at the placed position.
        static void ParallelUniverse(GameObject obstacleManager, Vector3 portalPosition)
        {
            // The obstacle manager must sit under a level object, as the Act builder puts it.
            // Everything here is built under that parent.
            GameObject level = obstacleManager.transform.parent.gameObject;
            GameObject universe1 = Obj("Universe1", level);
            GameObject portalUniverse = Obj("PortalUniverse", universe1, active: false);
            GameObject portal = Pictured("UniversePortal", portalUniverse);
            // A world position, so the placed X and Y hold whatever the parents' offsets.
            portal.transform.position = portalPosition;
            Add<CircleCollider2D>(portal, c => c.isTrigger = true);
            GameObject miscs1 = Obj("Universe1Miscs", universe1);
            // The tag marks Universe2 as an obstacle manager too. It is deactivated at once, so
            // its bricks neither show nor collide until the swap.
            GameObject universe2 = Obj("Universe2", 0, 10, level, "ObstacleManager");
            universe2.SetActive(false);
            // The bricks sit at local y 3.9 under a parent at y 10, so they are at world y 13.9,
            // far above the top wall at 4.3. Their x values are -0.6, 0 and 0.6.
            for (int i = 0; i < 3; i++) BrickBody(Obj("UniverseBrick" + (i + 1), 0.6f * (i - 1), 3.9f, universe2), ObstacleType.SINGLE);
            ObstacleManager obstacles2 = Add<ObstacleManager>(universe2);
            // The second universe's misc holder starts inactive directly under the level, while
            // the first one's lives inside Universe1.
            GameObject miscs2 = Obj("Universe2Miscs", level, active: false);
            GameObject manager = Obj("ParallelUniverse", level);
            ParallelUniverse universes = Add<ParallelUniverse>(manager, u =>
            {
                u.universe1 = portalUniverse;
                u.universe1Obstacles = obstacleManager.GetComponent<ObstacleManager>();
                u.universe2Obstacles = obstacles2;
                u.universe1Miscs = miscs1;
                u.universe2Miscs = miscs2;
                // The blackout starts fully transparent, with colour alpha 0, so it hides nothing
                // until the manager changes it.
                u.blackoutRenderer = Add<SpriteRenderer>(Obj("Blackout", manager), s => s.color = new Color(0, 0, 0, 0));
            });
            // The portal reaches the manager through this field, set after the manager exists.
            Add<UniversePortal>(portal, u => u.parallelUniverseManager = universes);
            // Clearing the first universe does not finish the level.
            obstacleManager.GetComponent<ObstacleManager>().linkedObstacleManager = obstacles2;
        }
    }
}
