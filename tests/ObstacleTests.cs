/*
 * Tests that place obstacles into a scripted world, play level 12 of Act1 through World.Run
 * command strings, step frames and then check the resulting state through GameManager. Play resets
 * the world and queues the placements before the scenes load. It then waits out the opening frames
 * and throws the ball by a touch and release. Variant must run before Play, because the placeables
 * it registers are only looked up when the "place" commands run. Until and Near turn frame
 * stepping and float comparison into assertions. Every test ends with World.NoErrors, so a logged
 * error fails it even when its own checks pass.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Special bricks, hazards and switches: each placed into level 12 of Act1 and played.
public class ObstacleTests
{
    /// <summary>
    /// An expression-bodied property is evaluated on every access, so after World.New or a scene
    /// change this and the properties below always read the current instance.
    /// </summary>
    static GameManager Game => GameManager.Instance;
    static Rigidbody2D Ball => Game.ballController.ballRigidbody;
    static PlayerController Player => Game.playerController;
    /// <summary>
    /// Names come in the order of obstacleManager.bricks, and tests compare whole ordered arrays,
    /// so the order of creation matters. Since Game is read afresh, this follows a manager swap
    /// such as the one to Universe2.
    /// </summary>
    static string[] Bricks => Game.obstacleManager.bricks.Select(b => b.name).ToArray();
    /// <summary>
    /// Only exact name matches that are active in the hierarchy count, so destroyed or switched-off
    /// objects drop out of the result.
    /// </summary>
    static GameObject[] Active(string name) => Engine.AllObjects.Where(g => g.name == name && g.activeInHierarchy).ToArray();

    // The placed obstacles, past the starting animation, the ball thrown straight up (and stopped where it is).
    static void Play(bool stopBall, params string[] places)
    {
        // Placements are queued before the menu, level and scene commands, so they are present
        // when Act1 loads. Placed objects are named by their placeable plus their place in this
        // list, counted across all places (the fourth is BOMB4).
        World.New();
        World.Run(places.Select(p => "place " + p).ToArray());
        // frames 70 is 70/60 ≈ 1.17 s at the 60 frames a second that the timed tests assume; the
        // 30-frame half second of the laser test shows this rate.
        World.Run("scene MainMenu", "level 12", "scene Act1", "frames 70", "touch 360 1000", "release");
        // With the ball stopped, any velocity it gains later comes from the obstacle under test,
        // which the exact velocity checks rely on.
        if (stopBall) World.Run("call BallController.StopBall");
    }

    // A placeable built as another one and then changed; the change stays on that one's template for this start.
    static void Variant(string name, string of, Action<GameObject> change) =>
        Start.Scenes.Placeables[name] = () => { GameObject p = Start.Scenes.Placeables[of](); change(p); return p; };

    // Frames until the condition holds.
    static void Until(Func<bool> done, int frames = 700)
    {
        // The condition is checked before each frame, and stepping stops at the first true result
        // or after the frame limit. The assertion after the loop then fails the test on a timeout.
        for (int i = 0; i < frames && !done(); i++) World.Run("frames 1");
        Assert.True(done());
    }

    /// <summary>
    /// The check is a strict less-than on the distance, and the message shows both vectors when it
    /// fails.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.01f) =>
        Assert.True(Vector2.Distance(expected, actual) < tolerance, expected + " != " + actual);

    // The right end of the stick's reach, where a finger at x 600 takes it.
    static float StickRight => Game.screenBorders.usableXRight - Player.playerStickWidth / 2;

    [Fact]
    public void AFireBrickSlidesDownAndExplodesIntoFallingLava()
    {
        // The extra SINGLE far up at (2.1, 3.9) keeps a brick in the level when the obstacle brick
        // breaks, so the level does not finish. The shift-chain test, which has no such brick,
        // does end the game.
        Play(true, "FIREBRICK 0 3", "SINGLE 2.1 3.9");
        World.Run("frames 240");
        // After 240 frames, 4 s, the brick sits at 2.4, which is 0.6 below where it was placed.
        Assert.Equal(2.4f, World.Find("FIREBRICK1").transform.position.y, 2);
        // It takes four ball hits to break the fire brick, leaving only the spare SINGLE2 in the
        // brick list.
        World.Run("hit FIREBRICK1 Ball", "hit FIREBRICK1 Ball", "hit FIREBRICK1 Ball", "hit FIREBRICK1 Ball", "frames 30");
        Assert.Equal(new[] { "SINGLE2" }, Bricks);
        Assert.Single(Active("FireExplosion(Clone)"));
        Rigidbody2D lava = World.Get<Rigidbody2D>("Lava(Clone)");
        // The lava must be falling and already below the brick's last height of 2.4.
        Assert.True(lava.velocity.y < 0 && lava.position.y < 2.4f);
        World.NoErrors();
    }

    [Fact]
    public void AnIceBrickTurnsItsSimpleNeighboursToIce()
    {
        // SINGLE2 at (0.6, 3) and DOUBLE3 at (-0.6, 3.3) are the plain neighbours. BOMB4 sits
        // right below the ice brick, and SINGLE5 is far away.
        Play(true, "ICEBRICK 0 3", "SINGLE 0.6 3", "DOUBLE -0.6 3.3", "BOMB 0 2.7", "SINGLE 2.1 3.9");
        World.Run("hit ICEBRICK1 Ball", "hit ICEBRICK1 Ball", "hit ICEBRICK1 Ball", "hit ICEBRICK1 Ball", "frames 1");
        // The two plain neighbours are replaced by FrozenBrick clones, which are appended after
        // the bricks that stay. The bomb is left as it is.
        Assert.Equal(new[] { "BOMB4", "SINGLE5", "FrozenBrick(Clone)", "FrozenBrick(Clone)" }, Bricks);
        GameObject[] ice = Active("FrozenBrick(Clone)");
        Assert.All(ice, b => Assert.Equal(ObstacleType.ICEBRICK, b.GetComponent<BrickManager>().obstacleType));
        // The test expects the frozen bricks in the order of the bricks they replaced: the
        // SINGLE's spot first, then the DOUBLE's.
        Near(new Vector2(0.6f, 3), ice[0].transform.position);
        Near(new Vector2(-0.6f, 3.3f), ice[1].transform.position);
        Assert.Single(Active("IceExplosion(Clone)"));
        World.NoErrors();
    }

    [Fact]
    public void ALightningBrickStrikesThreeBricks()
    {
        // One hit is enough here, unlike the four for the fire and ice bricks. Three of the four
        // other bricks are struck, so a single name is left in the list.
        Play(true, "LIGHNINGBRICK 0 3", "SINGLE -2.1 3.9", "SINGLE -1.5 3.9", "DOUBLE 1.5 3.9", "TRIPLE 2.1 3.9");
        World.Run("hit LIGHNINGBRICK1 Ball", "frames 40");
        Assert.Single(Bricks);
        Assert.Equal(3, Active("LightningEffect(Clone)").Length);
        Assert.Empty(Active("LIGHNINGBRICK1"));
        World.NoErrors();
    }

    // The blinking brick is hidden from 3 to 5 s after its delay (0.1 to 2 s), with a pictured last child; the
    // scaling one, here with no children, shrinks after 0.5 s.
    [Fact]
    public void SpaceBricksBlinkWithTheirColliderOrShrinkAndGrow()
    {
        // The added child is the brick's last child, so its renderer has to be hidden along with
        // the brick's own.
        Variant("PicturedSpaceBrick", "SPACEBRICK", p => new GameObject("Picture").AddComponent<SpriteRenderer>().transform.SetParent(p.transform));
        // Removing child 0 leaves the scaling brick with no children, and it must still scale
        // without error.
        Variant("BareScalingBrick", "SPACESCALINGBRICK", p => UnityEngine.Object.DestroyImmediate(p.transform.GetChild(0).gameObject));
        Play(false, "PicturedSpaceBrick 0 3", "BareScalingBrick 0.6 3");
        // Counting the 70 opening frames, 208 frames, about 3.5 s, have passed. That is well after
        // the shrinking starts at 0.5 s.
        World.Run("frames 138");
        Assert.True(World.Find("BareScalingBrick2").transform.localScale.x < 0.55f);
        // Now 301 frames, about 5.02 s, have passed. For a delay d from 0.1 to 2 s the brick is
        // hidden from d+3 to d+5 s, so from 3.1–5.1 s at the earliest and 5–7 s at the latest, and
        // 5.02 s lies inside every one of these windows.
        World.Run("frames 93");
        GameObject blinking = World.Find("PicturedSpaceBrick1");
        Assert.False(blinking.GetComponent<SpriteRenderer>().enabled);
        Assert.False(blinking.transform.Find("Picture").GetComponent<SpriteRenderer>().enabled);
        Assert.False(blinking.GetComponent<BoxCollider2D>().enabled);
        // The BrickEffect child is switched off along with the renderers and the collider.
        Assert.False(blinking.transform.Find("BrickEffect").gameObject.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void ASatelliteOrbitsItsBrick()
    {
        Play(true, "SATELLITEBRICK 0 2");
        Vector2 before = World.Find("Satellite").transform.position;
        World.Run("frames 10");
        Vector2 after = World.Find("Satellite").transform.position;
        // A move of more than 0.1 in 10 frames shows that the satellite travels.
        Assert.True(Vector2.Distance(before, after) > 0.1f);
        // The satellite keeps a distance of 0.6 from the brick placed at (0, 2), to two decimals.
        Assert.Equal(0.6f, Vector2.Distance(new Vector2(0, 2), after), 2);
        World.NoErrors();
    }

    [Fact]
    public void ASpaceSpawnerBrickFillsAnEmptySlot()
    {
        Play(true, "SPACESPAWNERBRICK 0.6 3", "SINGLE 2.1 3.9");
        // The limit is raised to 900 frames, 15 s, for the first spawn.
        Until(() => Bricks.Length > 2, 900);
        // The spawner and SINGLE2 are the first two entries, so everything after them was spawned.
        GameObject[] spawned = Game.obstacleManager.bricks.Skip(2).ToArray();
        Assert.NotEmpty(spawned);
        // Each spawned brick must sit exactly on one of the game's slot positions and be parented
        // to the obstacle manager, like the placed bricks.
        Assert.All(spawned, b => Assert.Contains((Vector2)b.transform.position, Game.slotPositions));
        Assert.All(spawned, b => Assert.Equal(Game.obstacleManager.transform, b.transform.parent));
        Assert.NotEmpty(Active("SpawningEffect(Clone)"));
        World.NoErrors();
    }

    [Fact]
    public void ALaserBeamBrickBeamPushesTheBallAway()
    {
        Play(true, "LASERBEAMBRICK 0 3");
        GameObject beam = World.Find("LASERBEAMBRICK1").GetComponentInChildren<LineRenderer>(true).gameObject;
        // GetComponentInChildren(true) found the beam while it was still inactive; the wait ends
        // when it switches on.
        Until(() => beam.activeSelf);
        // Half a second of a push of 7, whatever the frame rate.
        World.Run("frames 30");
        Assert.Equal(0, Ball.velocity.x, 3);
        // The ball started at rest, so a push of 7 for 0.5 s gives 7 × 0.5 = 3.5 straight down,
        // with no sideways part.
        Assert.Equal(-3.5f, Ball.velocity.y, 2);
        // The second point of the line renderer follows the ball.
        Near(Ball.position, beam.GetComponent<LineRenderer>().GetPosition(1));
        // 70 frames later the beam must be off again.
        World.Run("frames 70");
        Assert.False(beam.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void AMovingRowGoesFromWallToWall()
    {
        Play(true, "MovingBrick 0 2", "SINGLE 2.1 3.9");
        // The row's three bricks are registered as bricks ahead of SINGLE2, while the row itself
        // is named MovingBrick1.
        Assert.Equal(new[] { "RowBrick1", "RowBrick2", "RowBrick3", "SINGLE2" }, Bricks);
        float min = 0, max = 0;
        // min and max start at 0, the x where the row was placed. Over 120 frames, 2 s, the row
        // has to pass both -1.5 and 1.5.
        for (int i = 0; i < 120; i++)
        {
            World.Run("frames 1");
            float x = World.Find("MovingBrick1").transform.position.x;
            min = Mathf.Min(min, x);
            max = Mathf.Max(max, x);
        }
        Assert.True(min < -1.5f && max > 1.5f, min + " " + max);
        World.NoErrors();
    }

    [Fact]
    public void RotatingBricksSpinAndRefillAnEmptiedPlace()
    {
        Play(true, "RotatingBricks 0 2", "SINGLE 2.1 3.9");
        Transform ring = World.Find("RotatingBricks1").transform;
        float before = ring.eulerAngles.z;
        World.Run("hit RingBrick1 Ball");
        // Adding 360 before the modulo handles the wrap-around: a turn from 359 to 1 gives (1 −
        // 359 + 360) % 360 = 2.
        Assert.Equal(2f, (ring.eulerAngles.z - before + 360) % 360, 2);
        // The hit breaks one ring brick, leaving 4 names in the list, counting SINGLE2.
        Assert.Equal(4, Bricks.Length);
        World.Run("frames 240");
        // After 240 frames, 4 s, exactly one SINGLE clone fills the emptied place. It is a child
        // of the ring at local (0, 0.6), and the count goes back up to 5.
        GameObject refill = Active("SINGLE(Clone)").Single();
        Assert.Equal(ring, refill.transform.parent);
        Near(new Vector2(0, 0.6f), refill.transform.localPosition);
        Assert.Equal(5, Bricks.Length);
        World.NoErrors();
    }

    [Fact]
    public void EachHitOnAShiftChainMovesTheCurrentBrickAndTheLastBreaksThemAll()
    {
        Play(true, "ShiftBricks 0 2");
        BrickManager[] chain = Enumerable.Range(1, 3).Select(i => World.Get<BrickManager>("ChainBrick" + i)).ToArray();
        // Only the first brick of the chain starts as the current one.
        Assert.Equal(ObstacleType.SHIFTCURRENT, chain[0].obstacleType);
        // The hit on ChainBrick2 comes while it is not current and changes nothing. The hit on
        // ChainBrick1 then passes "current" on to the second brick.
        World.Run("hit ChainBrick2 Ball", "hit ChainBrick1 Ball");
        Assert.Equal(new[] { ObstacleType.SHIFTUNDESTRUCTABLE, ObstacleType.SHIFTCURRENT, ObstacleType.SHIFTUNDESTRUCTABLE }, chain.Select(b => b.obstacleType));
        World.Run("frames 30");
        // Within 0.1 means the glow has reached the new current brick after 30 frames.
        Near(chain[1].transform.position, World.Find("ShiftBrickGlow(Clone)").transform.position, 0.1f);
        // Hitting the second brick makes the third current, and hitting that last one breaks the
        // whole chain.
        World.Run("hit ChainBrick2 Ball", "hit ChainBrick3 Ball");
        Assert.Empty(Bricks);
        // Assert.False on a Unity object uses Unity's bool conversion, which is false once the
        // object is destroyed.
        Assert.All(chain, b => Assert.False(b));
        // No other brick was placed, so breaking the chain finishes the game.
        Assert.True(Game.isGameFinished);
        World.NoErrors();
    }

    // It comes back one of its own widths lower, also on a scaled spawner.
    [Theory]
    [InlineData(1f)]
    [InlineData(0.5f)]
    public void AShiftingBrickLeavesASolidBlockAndComesBackLower(float scale)
    {
        Variant("ScaledShiftSpawner", "ShiftSpawner", p => p.transform.localScale = new Vector3(scale, scale, 1));
        Play(true, "ScaledShiftSpawner 0 3");
        // With scale 0.5 the step is 0.3, so the brick comes back at 2.7 and then at 2.4.
        float step = 0.6f * scale;
        // The first hit uses the placed brick's own name. Each return comes back as a
        // ShiftingBrick(Clone).
        World.Run("hit ShiftingBrick Ball");
        Near(new Vector2(0, 3 - step), World.Find("ShiftingBrick(Clone)").transform.position);
        World.Run("hit ShiftingBrick(Clone) Ball");
        Near(new Vector2(0, 3 - 2 * step), World.Find("ShiftingBrick(Clone)").transform.position);
        // Each hit leaves a solid block where the brick was, at 3 and then at 3 − step. Heights
        // are rounded to two decimals, so float noise such as 2.6999 still matches.
        Assert.Equal(new[] { 3f, (float)Math.Round(3 - step, 2) }, Game.obstacleManager.undestructibleBricks.Select(b => (float)Math.Round(b.transform.position.y, 2)));
        // The third hit clears the brick list and the solid blocks together and finishes the game.
        World.Run("hit ShiftingBrick(Clone) Ball");
        Assert.Empty(Bricks);
        Assert.Empty(Game.obstacleManager.undestructibleBricks);
        Assert.True(Game.isGameFinished);
        World.NoErrors();
    }

    [Fact]
    public void ABrickSpawnerFillsEmptySlotsUntilTheBallHitsIt()
    {
        Play(true, "BrickSpawner 0 0", "SINGLE 2.1 3.9");
        // The default 700 frames are allowed for the first spawn, and 90 more frames let further
        // spawns appear.
        Until(() => Bricks.Length > 1);
        World.Run("frames 90");
        // Skip(1) leaves out the spawner, the first brick in the list.
        GameObject[] spawned = Game.obstacleManager.bricks.Skip(1).ToArray();
        Assert.NotEmpty(spawned);
        Assert.All(spawned, b => Assert.Contains((Vector2)b.transform.position, Game.slotPositions));
        World.Run("hit BrickSpawner1 Ball");
        // After one hit the spawner is no longer active.
        Assert.Empty(Active("BrickSpawner1"));
        World.NoErrors();
    }

    // The laser swings about the angle it was laid at.
    [Theory]
    [InlineData(0f)]
    [InlineData(30f)]
    public void ALaserBeamReachesItsDistanceSwingsAndSwitchesOffAfter6Seconds(float angle)
    {
        // Turning the template sets the angle around which the laser swings.
        Variant("TurnedLaserBeam", "LaserBeam", p => p.transform.eulerAngles = new Vector3(0, 0, angle));
        Play(true, "TurnedLaserBeam -1 1");
        GameObject laser = World.Find("Laser");
        // The laser's x scale, 2.5, is the distance it reaches.
        Assert.Equal(2.5f, laser.transform.localScale.x, 3);
        World.Run("frames 168");
        // Precision 0 rounds both values to whole degrees, so the swing must have reached the laid
        // angle plus 90 after 168 frames.
        Assert.Equal(angle + 90f, World.Find("TurnedLaserBeam1").transform.eulerAngles.z, 0);
        // Counting the opening 70 frames, 418 frames, about 7 s, have passed, which is past the 6
        // s after which the laser switches off. 120 frames, 2 s, later it is on again.
        World.Run("frames 180");
        Assert.False(laser.activeSelf);
        World.Run("frames 120");
        Assert.True(laser.activeSelf);
        World.NoErrors();
    }

    [Theory]
    [InlineData("Fan", 0.5f)]
    [InlineData("HelperCircle", -5f)]
    public void SpinnersTurnAFixedAngleEachFrame(string spinner, float degrees)
    {
        Play(true, spinner + " 0 0");
        Transform t = World.Find(spinner + "1").transform;
        float before = t.eulerAngles.z;
        World.Run("frames 10");
        // Adding 540, taking modulo 360 and subtracting 180 maps the change into −180 to 180. For
        // example, HelperCircle going from 20 to 330 gives (330 − 20 + 540) % 360 − 180 = −50,
        // which is 10 × −5.
        Assert.Equal(10 * degrees, (t.eulerAngles.z - before + 540) % 360 - 180, 2);
        World.NoErrors();
    }

    [Fact]
    public void AFireCircleSpinsEvery5SecondsAndCastsFireballs()
    {
        Play(true, "FireCircle 0 1");
        // Seeding Unity's random numbers makes the spin and fireball draws repeat from run to run.
        UnityEngine.Random.InitState(1);
        Until(() => Active("FireCircleBall(Clone)").Length > 0, 300);
        // A spin of up to 40 full turns in 1 to 3 s, not the short way of at most half a turn (at most 6 degrees a frame).
        Transform cannon = World.Find("FireCircle1").transform;
        float most = 0;
        // This keeps the largest per-frame turn over 30 frames, with the same wrap into −180 to
        // 180.
        for (int i = 0; i < 30; i++) { float z = cannon.eulerAngles.z; World.Run("frames 1"); most = Math.Max(most, Math.Abs((cannon.eulerAngles.z - z + 540) % 360 - 180)); }
        Assert.True(most > 10, "turned at most " + most);
        GameObject[] fireballs = Active("FireCircleBall(Clone)");
        Assert.NotEmpty(fireballs);
        // Each fireball flies at speed 2 and carries the FireCircle tag.
        Assert.All(fireballs, f => Assert.Equal(2f, f.GetComponent<Rigidbody2D>().velocity.magnitude, 3));
        Assert.All(fireballs, f => Assert.Equal("FireCircle", f.tag));
        World.NoErrors();
    }

    [Fact]
    public void AMissileLauncherFacesTheBallAndItsMissilesThrowTheBallBack()
    {
        Play(true, "FireMissileLauncher -2 0");
        Vector2 toBall = Ball.position - new Vector2(-2, 0);
        // The test expects the ball below the launcher, so Atan2 gives a negative angle. Adding
        // 360 matches the 0–360 range of eulerAngles, so −30 becomes 330.
        Assert.Equal(Mathf.Atan2(toBall.y, toBall.x) * Mathf.Rad2Deg + 360, World.Find("FireMissileLauncher1").transform.eulerAngles.z, 1);
        Until(() => Active("FireMissle(Clone)").Length > 0);
        World.Run("frames 20");
        GameObject[] missiles = Active("FireMissle(Clone)");
        // 20 frames after the first missile appears there are five missiles, each at speed 6.
        Assert.Equal(5, missiles.Length);
        Assert.All(missiles, m => Assert.Equal(6f, m.GetComponent<Rigidbody2D>().velocity.magnitude, 2));
        // The expected throw is the offset from the first missile to the ball, scaled by 20.
        Vector2 away = (Ball.position - (Vector2)missiles[0].transform.position) * 20;
        World.Run("hit Ball FireMissle(Clone)");
        Near(away, Ball.velocity);
        // Only the missile that hit the ball is removed, and it leaves one explosion.
        Assert.Equal(4, Active("FireMissle(Clone)").Length);
        Assert.Single(Active("MissileExplosion(Clone)"));
        World.NoErrors();
    }

    [Fact]
    public void AMeteorStormRainsRocksFromTheTop()
    {
        Play(true, "MeteorStorm 0 0");
        Until(() => Active("Meteor(Clone)").Length > 0);
        Rigidbody2D meteor = World.Get<Rigidbody2D>("Meteor(Clone)");
        // Meteors are spawned as children of the storm, above y 4.9, falling at 2 to 4 and tagged
        // Rock.
        Assert.Equal(World.Find("MeteorStorm1").transform, meteor.transform.parent);
        Assert.True(meteor.position.y > 4.9f && meteor.velocity.y <= -2 && meteor.velocity.y >= -4);
        Assert.Equal("Rock", meteor.tag);
        World.NoErrors();
    }

    [Fact]
    public void ASpaceRockSpawnerDropsRocksThatBreakOnTheBall()
    {
        Play(true, "SpaceRockSpawner 1 2");
        Until(() => Active("SpaceRock(Clone)").Length > 0);
        Rigidbody2D rock = World.Get<Rigidbody2D>("SpaceRock(Clone)");
        // A rock starts within 0.1 of the spawner at (1, 2).
        Near(new Vector2(1, 2), rock.position, 0.1f);
        World.Run("frames 30");
        // After 30 frames the rock is falling and drifts sideways at no more than 2.
        Assert.True(rock.velocity.y < 0 && Mathf.Abs(rock.velocity.x) <= 2);
        World.Run("hit Ball SpaceRock(Clone)");
        // A hit with the ball removes the rock and leaves one RockExplosion.
        Assert.Empty(Active("SpaceRock(Clone)"));
        Assert.Single(Active("RockExplosion(Clone)"));
        World.NoErrors();
    }

    [Fact]
    public void ABlackHoleSwallowsTheBallAndThrowsItBackFromElsewhere()
    {
        Play(false, "BlackHole 0 1");
        // The ball is still flying from the throw when it meets the hole. It is stopped and pulled
        // to the hole's centre at (0, 1).
        World.Run("hit Ball BlackHole1");
        Assert.Equal(Vector2.zero, Ball.velocity);
        Near(new Vector2(0, 1), Ball.position, 0.1f);
        World.Run("frames 31");
        Vector2 spawn = World.Find("SpawnPoint").transform.position;
        // The spawn point must lie in the top half of the screen, whose coordinates are centred on
        // 0.
        Assert.True(Mathf.Abs(spawn.x) <= Game.screenWidth / 2 && spawn.y >= 0 && spawn.y <= Game.screenHeight / 2);
        Near(spawn, Ball.position, 0.2f);
        Assert.Equal(0.3f, Ball.transform.localScale.x, 3);
        // After 31 frames the ball leaves the spawn point at scale 0.3 and speed 9, moving
        // downward.
        Assert.Equal(9f, Ball.velocity.magnitude, 3);
        Assert.True(Ball.velocity.y < 0);
        World.NoErrors();
    }

    [Fact]
    public void APortalSendsTheBallDownOutOfTheLinkedOne()
    {
        World.New();
        // Play is not used here, because the touch is at x 500 instead of 360. The entering
        // velocity is read after the throw.
        World.Run("place Portals 0 1", "scene MainMenu", "level 12", "scene Act1", "frames 70", "touch 500 1000", "release");
        Vector2 entering = Ball.velocity;
        World.Run("hit Ball PortalA", "frames 30");
        Near(new Vector2(1, 0.5f), Ball.position, 0.15f);
        // For an entering velocity of (2, 6) the expected exit is (−2.5, −6), which has length
        // 6.5; scaled to speed 6 it becomes about (−2.31, −5.54).
        Near(new Vector2(-1.25f * entering.x, -entering.y).normalized * 6, Ball.velocity);
        World.NoErrors();
    }

    [Fact]
    public void AnIceAreaFreezesARisingBallForASecond()
    {
        Play(false, "IceArea 0 0");
        Vector2 rising = Ball.velocity;
        World.Run("hit Ball IceArea1", "frames 30");
        // Half a second after the hit the rising ball is held still.
        Assert.Equal(Vector2.zero, Ball.velocity);
        World.Run("frames 31");
        // After 61 frames in all, just over a second, the exact velocity from before the hit comes
        // back.
        Assert.Equal(rising, Ball.velocity);
        World.NoErrors();
    }

    [Fact]
    public void ASlowDownAreaSlowsAFallingBallAndBreaksFallingRocks()
    {
        Play(false, "SlowDownArea 0 -1", "Meteor 0 -1", "SINGLE 2 -1");
        // The hit on the top wall makes the ball fall before it enters the area.
        World.Run("hit Ball TopWall");
        Vector2 falling = Ball.velocity;
        World.Run("hit Ball SlowDownArea1");
        Assert.True(Game.ballController.isInsideSlowArea);
        // A falling ball inside the area moves at a quarter of its speed.
        Near(falling / 4, Ball.velocity);
        // The meteor is placed at the area's own spot, (0, −1).
        World.Run("hit Meteor2 SlowDownArea1");
        Assert.Empty(Active("Meteor2"));
        Assert.Single(Active("SlowDownExplosion(Clone)"));
        // A brick that the ball moves about (tag InteractiveBrick) passes through untouched.
        GameObject brick = World.Find("SINGLE3");
        brick.tag = "InteractiveBrick";
        // With the InteractiveBrick tag and a Rigidbody2D, the brick must pass through the area
        // and stay in place.
        brick.AddComponent<Rigidbody2D>();
        World.Run("hit SINGLE3 SlowDownArea1");
        Assert.Single(Active("SINGLE3"));
        World.NoErrors();
    }

    // A vortex set to turn downward turns the other way while the ball flies.
    [Fact]
    public void ADownwardVortexTwistsTheOtherWay()
    {
        World.New();
        World.Run("place Vortex 1 2", "scene MainMenu", "level 12", "scene Act1");
        // The flag is set after the scene loads but before any frame runs, so the vortex starts
        // with it.
        World.Get<VertexObstacle>("Vortex1").isVortexGoingUp = false;
        World.Run("frames 70", "touch 360 1000", "release", "frames 60");
        // The twist must have gone below zero after 60 frames of flight.
        Assert.True(Camera.main.GetComponent<Vortex>().angle < 0);
        World.NoErrors();
    }

    // Each puts its effect on the camera, centred on itself (1, 2), turning while the ball flies, until the level ends.
    [Theory]
    [InlineData("Vortex")]
    [InlineData("DistanceVortex")]
    [InlineData("Twirl")]
    public void ScreenEffectsTwistTheCameraAroundThemUntilTheLevelEnds(string effect)
    {
        // stopBall is false, so the ball keeps flying, and the turning is driven by its flight.
        Play(false, effect + " 1 2", "SINGLE 2.1 3.9");
        World.Run("frames 60");
        Camera camera = Camera.main;
        Vortex vortex = camera.GetComponent<Vortex>();
        Twirl twirl = camera.GetComponent<Twirl>();
        (Vector2 center, float angle, bool on) = vortex != null ? (vortex.center, vortex.angle, vortex.enabled) : (twirl.center, twirl.angle, twirl.enabled);
        // The effect's centre is in screen fractions. World x 1 maps to (1 + w/2)/w, so a screen
        // width of 6 gives 4/6 ≈ 0.67. The y fraction for the height 2 is expected to be 0.7.
        Near(new Vector2((1 + Game.screenWidth / 2) / Game.screenWidth, 0.7f), center);
        Assert.True(angle > 0 && on);
        // Switched off and on again, it puts its effect back on the camera.
        World.Find(effect + "1").SetActive(false);
        World.Find(effect + "1").SetActive(true);
        // Two frames after being switched back on, the obstacle has put its component back on the
        // camera.
        World.Run("frames 2");
        Assert.True(camera.GetComponent<Vortex>() != null || camera.GetComponent<Twirl>() != null);
        // Breaking the spare SINGLE2 ends the level. The obstacle is then gone, and both
        // components are removed from the camera.
        World.Run("hit SINGLE2 Ball", "frames 2");
        Assert.Empty(Active(effect + "1"));
        Assert.Null(camera.GetComponent<Vortex>());
        Assert.Null(camera.GetComponent<Twirl>());
        World.NoErrors();
    }

    [Fact]
    public void AnArrowPushesWhatStaysInItAlongTheArrow()
    {
        Play(true, "Arrow 0 0");
        // Two Stay contacts with the stopped ball leave it at (0, −2), pushed down along the
        // arrow.
        World.Run("hit Ball ArrowArea Stay", "hit Ball ArrowArea Stay");
        Near(new Vector2(0, -2), Ball.velocity);
        World.NoErrors();
    }

    [Fact]
    public void ATriangleJumperThrowsTheBallAwayFromTheContact()
    {
        Play(true, "TriangleJumper 0 -1.5");
        World.Run("hit Ball TriangleJumper1");
        // The ball, stopped below the jumper, is thrown straight down at 15.
        Near(new Vector2(0, -15), Ball.velocity);
        World.NoErrors();
    }

    [Fact]
    public void ABallDestroyerChasesTheBallHoldsItAndThrowsItDown()
    {
        Play(true, "BallDestroyer 1 1");
        Transform destroyer = World.Find("BallDestroyer1").transform;
        World.Run("frames 30");
        // Within 30 frames the destroyer has moved closer to the ball than its starting point at
        // (1, 1) was.
        Assert.True(Vector2.Distance(destroyer.position, Ball.position) < Vector2.Distance(new Vector2(1, 1), Ball.position));
        World.Run("hit Ball BallDestroyer1");
        CircleCollider2D trigger = destroyer.GetComponent<CircleCollider2D>();
        // While it holds the ball, the destroyer's trigger is off, so it cannot catch the ball
        // again.
        Assert.False(trigger.enabled);
        Assert.Equal(Vector2.zero, Ball.velocity);
        World.Run("frames 61");
        // After 61 frames the ball is thrown down at 9. Its x speed stays between six times the
        // usable left and right borders.
        Assert.Equal(-9f, Ball.velocity.y, 3);
        Assert.InRange(Ball.velocity.x, Game.screenBorders.usableXLeft * 6, Game.screenBorders.usableXRight * 6);
        World.Run("frames 40");
        // 40 frames later the trigger is on again.
        Assert.True(trigger.enabled);
        World.NoErrors();
    }

    [Fact]
    public void ALockedAreaButtonLetsItsChainFall()
    {
        Play(true, "LockedArea -1.5 1");
        Rigidbody2D chain = World.Get<Rigidbody2D>("Chain");
        World.Run("hit Ball LockButton");
        Assert.False(World.Get<SpriteRenderer>("LockButton").enabled);
        Assert.True(World.Get<ParticleSystem>("UnlockedEffect").isPlaying);
        // Freeing the chain clears its constraints and disables its hinge, so gravity can take it.
        Assert.Equal(RigidbodyConstraints2D.None, chain.constraints);
        Assert.False(chain.GetComponent<HingeJoint2D>().enabled);
        World.Run("frames 61");
        Assert.Empty(Active("LockButton"));
        // 61 frames later the button is gone and the chain has fallen below 1.5.
        Assert.True(chain.position.y < 1.5f);
        World.NoErrors();
    }

    [Fact]
    public void EffectsPlayAndGoAwayAfterTheirTime()
    {
        Play(true, "LIGHNINGBRICK 0 3", "SINGLE 2.1 3.9");
        World.Run("hit LIGHNINGBRICK1 Ball");
        Assert.True(World.Get<ParticleSystem>("LightningEffect(Clone)").isPlaying);
        // At 115 frames the effect is still alive, and by 121 it is gone, so it lasts about 2 s.
        World.Run("frames 115");
        Assert.NotEmpty(Active("LightningEffect(Clone)"));
        World.Run("frames 6");
        Assert.Empty(Active("LightningEffect(Clone)"));
        World.NoErrors();
    }

    // Each random switch draws its first direction a second in; every one of the four comes up.
    [Fact]
    public void RandomGravitySwitchesDrawEachOfTheFourDirections()
    {
        World.New();
        UnityEngine.Random.InitState(1);
        // Integer division i / 4 gives rows 0, 1 and 2, and i % 4 − 1.5 gives columns −1.5 to 1.5.
        // For example, i = 5 gives (−0.5, 1).
        World.Run(Enumerable.Range(0, 12).Select(i => "place GravitySwitch " + (i % 4 - 1.5f) + " " + i / 4).ToArray());
        World.Run("scene MainMenu", "level 12", "scene Act1", "frames 70");
        // 70 frames, over a second, have passed, so every switch has drawn its first direction;
        // the seed fixes which ones.
        var drawn = Enumerable.Range(1, 12).Select(i => World.Get<GravitySwitch>("GravitySwitch" + i).nextGravity).Distinct();
        Assert.Equal(4, drawn.Count());
        World.NoErrors();
    }

    // The twist grows from none at the ball's starting distance to the maximum as it passes the centre.
    [Fact]
    public void ADistanceVortexTwistsAtMostItsMaximum()
    {
        Play(false, "DistanceVortex 0 2");
        float most = 0;
        for (int i = 0; i < 60; i++)
        {
            World.Run("frames 1");
            // The largest angle seen over 60 frames of flight must lie between 700 and 720.
            most = Mathf.Max(most, Camera.main.GetComponent<Vortex>().angle);
        }
        Assert.InRange(most, 700f, 720f);
        World.NoErrors();
    }

    [Fact]
    public void AGravitySwitchPullsTheBallFor5Seconds()
    {
        Play(true, "GravitySwitch 0 0");
        // The direction is read before the hit so it can be compared with the one the player gets.
        GravityType gravity = World.Get<GravitySwitch>("GravitySwitch1").nextGravity;
        World.Run("hit Ball GravitySwitch1");
        Assert.Equal(gravity, Player.currentGravity);
        Assert.False(World.Get<BoxCollider2D>("GravitySwitch1").enabled);
        Assert.False(World.Get<SpriteRenderer>("GravityImage").enabled);
        World.Run("frames 59");
        // Any direction other than LEFT, RIGHT or UP is taken as down.
        Vector2 pull = gravity == GravityType.LEFT ? Vector2.left : gravity == GravityType.RIGHT ? Vector2.right : gravity == GravityType.UP ? Vector2.up : new Vector2(0, -1);
        // A second of the 9.8 push: 50 physics steps of 0.02 s, whatever the 60 frames.
        Near(pull * 9.8f, Ball.velocity);
        // 300 frames in all is 5 s. After that the gravity is back to NONE and the switch's
        // collider is on again.
        World.Run("frames 241");
        Assert.Equal(GravityType.NONE, Player.currentGravity);
        Assert.True(World.Get<BoxCollider2D>("GravitySwitch1").enabled);
        Vector2 after = Ball.velocity;
        World.Run("frames 10");
        // With the pull gone, the velocity stays exactly the same over 10 frames.
        Assert.Equal(after, Ball.velocity);
        World.NoErrors();
    }

    [Fact]
    public void AReverseControlSwitchMirrorsTheStickUntilTouchedAgain()
    {
        Play(true, "ReverseControlSwitch 1 0");
        World.Run("hit Ball ReverseControlSwitch1", "touch 600 300");
        Assert.True(Player.isReverseControl);
        // With the controls reversed, a finger at x 600 puts the stick at the mirrored end of its
        // reach.
        Assert.Equal(-StickRight, Player.transform.position.x, 3);
        // A second hit restores normal control, so the same finger now takes the stick to the
        // right end.
        World.Run("hit Ball ReverseControlSwitch1", "drag 600 300");
        Assert.False(Player.isReverseControl);
        Assert.Equal(StickRight, Player.transform.position.x, 3);
        World.NoErrors();
    }

    [Fact]
    public void ARotateScreenSwitchTurnsTheCameraUntilTouchedAgainOrTheLevelEnds()
    {
        Play(true, "RotateScreenSwitch -1 0", "SINGLE 2.1 3.9");
        Transform camera = Camera.main.transform;
        World.Run("hit Ball RotateScreenSwitch1");
        // One hit turns the camera to 180, and a second turns it back to 0.
        Assert.Equal(180f, camera.eulerAngles.z, 3);
        Assert.True(Player.isScreenRotated);
        World.Run("hit Ball RotateScreenSwitch1");
        Assert.Equal(0f, camera.eulerAngles.z, 3);
        // A third hit turns the camera again, and ending the level by breaking SINGLE2 returns it
        // to 0.
        World.Run("hit Ball RotateScreenSwitch1", "hit SINGLE2 Ball");
        Assert.Equal(0f, camera.eulerAngles.z, 3);
        World.NoErrors();
    }

    [Fact]
    public void ClearingTheFirstUniverseOpensThePortalToTheSecond()
    {
        Play(false, "SINGLE -0.3 3.9", "ParallelUniverse 0 1");
        // The first manager is kept so the test can check that it is destroyed later.
        ObstacleManager first = Game.obstacleManager;
        // SINGLE1 is the only brick of the first universe. Breaking it opens the portal instead of
        // finishing the game, and Game now points at the Universe2 manager.
        World.Run("hit SINGLE1 Ball");
        Assert.False(Game.isGameFinished);
        Assert.True(World.Find("UniversePortal").activeInHierarchy);
        Assert.Equal("Universe2", Game.obstacleManager.name);
        Vector2 flying = Ball.velocity;
        // The velocity from before the portal is saved, and the ball stops on entering it.
        World.Run("hit Ball UniversePortal");
        Assert.Equal(Vector2.zero, Ball.velocity);
        World.Run("frames 60");
        // After 60 frames the first manager is destroyed, and the three universe bricks stand at
        // the top, at y 3.9.
        Assert.False(first);
        Assert.Equal(new[] { "UniverseBrick1", "UniverseBrick2", "UniverseBrick3" }, Bricks);
        Assert.Equal(3.9f, World.Find("UniverseBrick1").transform.position.y, 2);
        World.Run("frames 61");
        Assert.Empty(Active("Universe1"));
        // After 61 more frames Universe1 is gone, and the ball resumes the saved velocity.
        Assert.Equal(flying, Ball.velocity);
        World.Run("hit UniverseBrick1 Ball", "hit UniverseBrick2 Ball", "hit UniverseBrick3 Ball");
        // Breaking the three universe bricks finishes the game.
        Assert.True(Game.isGameFinished);
        World.NoErrors();
    }

    // What hits the stick slows it (a finger at x 600 takes it speed/60 of the way a frame) or stuns it, for a while.
    // A cannonball comes from a cannon brick (a new throw clears the ones left).
    [Theory]
    [InlineData("Lava 0 0", "Lava1", 3f, 1f)]
    [InlineData("FireMissle 0 0", "FireMissle1", 1f, 1.5f)]
    [InlineData("FireCircleBall 0 0", "FireCircleBall1", 5f, 1.5f)]
    [InlineData("SpaceRock 0 0", "SpaceRock1", 0f, 0.2f)]
    [InlineData("CANNON 0 3", "Cannonball(Clone)", 0f, 0.25f)]
    public void WhatHitsTheStickSlowsOrStunsIt(string place, string curse, float speed, float seconds)
    {
        Play(true, place);
        // The curse is either the placed object itself or, for CANNON, a cannonball it fires.
        Until(() => Active(curse).Length > 0);
        World.Run("hit Player " + curse);
        // Hitting the stick removes the curse.
        Assert.Empty(Active(curse));
        World.Run("touch 600 300");
        // The stick starts at x 0, so in the first frame it covers speed/60 of the way. Lava at
        // speed 3 reaches 0.05 of StickRight, and the SpaceRock's speed 0 leaves the stick where
        // it is.
        Assert.Equal(StickRight * speed / 60, Player.transform.position.x, 3);
        // Once seconds × 60 frames have passed (90 for 1.5 s, 12 for 0.2 s), the stick follows the
        // finger at full speed again.
        World.Run("frames " + (int)(seconds * 60), "drag 600 300");
        Assert.Equal(StickRight, Player.transform.position.x, 3);
        World.NoErrors();
    }
}
