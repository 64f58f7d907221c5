using System;
using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

// Power-ups and pre-selected spells: the bonuses that BONUS bricks drop, the stick catching each
// type, the spells chosen before a throw, and every effect switched off when the ball is lost or the level ends.
public class PowerUpTests
{
    static GameManager Game => GameManager.Instance;
    static BonusManager Bonus => Game.bonusManager;
    static PlayerController Player => Game.playerController;
    static GameObject[] Bricks => Game.obstacleManager.bricks.ToArray();

    // The level's act scene with the placed bricks, past the starting animation, the ball thrown straight up.
    static void Launch(int level, params string[] places)
    {
        World.Run(places.Select(p => "place " + p).ToArray());
        World.Run("scene MainMenu", "level " + level, "scene Act" + ((level - 1) / 30 + 1), "frames 70", "touch 360 1000", "release");
    }

    // A lost ball (a life less) and the next throw.
    static void LoseABallAndThrowAgain() => World.Run("frames 5", "hit Ball BottomWall", "frames 60", "touch 360 1000", "release");

    // Seeds Random so that the roll after the next (the brick's sound) falls at the fraction u of its range.
    static void BonusRollAt(float u)
    {
        int seed = Enumerable.Range(0, 10000).First(s =>
        {
            UnityEngine.Random.InitState(s);
            float sound = UnityEngine.Random.value, v = UnityEngine.Random.value;
            return v >= u && v < u + 0.01f;
        });
        UnityEngine.Random.InitState(seed);
    }

    // The ball breaks the BONUS brick and the stick catches the bonus: with all eleven allowed (level 72, a
    // life lost) the roll is the bonus's place in BonusManager.bonuses.
    static void Catch(BonusTypes type, string bonusBrick)
    {
        int index = Array.FindIndex(Bonus.bonuses, b => b.GetComponent<BonusProperties>().bonusType == type);
        BonusRollAt((index + 0.5f) / Bonus.bonuses.Length);
        World.Run("hit Ball " + bonusBrick, "hit Player Bonus" + type + "(Clone)");
    }

    // Seconds of play: the ball kept on the screen by the walls and the stick.
    static void Play(float seconds)
    {
        for (int f = 0; f < seconds * 60; f++)
        {
            Vector2 ball = Game.ballController.transform.position, velocity = Game.ballController.ballRigidbody.velocity;
            if (ball.y > 3.8f && velocity.y > 0) World.Run("hit Ball TopWall");
            else if (Mathf.Abs(ball.x) > 2.4f && ball.x * velocity.x > 0) World.Run(ball.x > 0 ? "hit Ball RightWall" : "hit Ball LeftWall");
            else if (ball.y < -2.9f && velocity.y < 0) World.Run("hit Ball Player");
            else World.Run("frames 1");
        }
    }

    // What is left falling (tag Bonus).
    static int Falling => GameObject.FindGameObjectsWithTag("Bonus").Length;

    // A roll at 40 % of the list gives LIFE where LIFE is allowed, at 75 % SHIELD where SHIELD is.
    [Theory]
    [InlineData(12, false, 0.4f, BonusTypes.TINYBAR)]
    [InlineData(12, true, 0.4f, BonusTypes.LIFE)]
    [InlineData(12, true, 0.75f, BonusTypes.MAXIBAR)]
    [InlineData(72, false, 0.4f, BonusTypes.TRIPLEBALL)]
    [InlineData(72, false, 0.75f, BonusTypes.SHIELD)]
    [InlineData(72, true, 0.4f, BonusTypes.LIFE)]
    [InlineData(72, true, 0.75f, BonusTypes.SHIELD)]
    [InlineData(172, true, 0.75f, BonusTypes.MAXIBAR)]
    public void ABonusBrickDropsABonusByLevelAndLivesThatFallsAwayUncaught(int level, bool lifeLost, float roll, BonusTypes dropped)
    {
        World.New();
        Launch(level, "BONUS 0 3", "SINGLE 2.1 0");
        if (lifeLost) LoseABallAndThrowAgain();
        BonusRollAt(roll);
        World.Run("hit Ball BONUS1");
        Assert.Equal(new[] { dropped }, GameObject.FindGameObjectsWithTag("Bonus").Select(b => b.GetComponent<BonusProperties>().bonusType));
        World.Run("frames 130");
        Assert.Equal(1, Falling);
        World.Run("frames 20");
        Assert.Equal(0, Falling);
        World.NoErrors();
    }

    static float timeAtCatch;
    static int livesAtCatch, caught;
    static bool StickScaled(float scale) =>
        Mathf.Abs(Player.stickImage.transform.localScale.x - scale) < 0.001f && Mathf.Abs(Player.stickCollider.size.x - 1.5f * scale) < 0.001f;

    // The newest fire shot's age: shots start 0.2 above the stick and rise at 5 a second.
    static float NewestShotAge => GameObject.FindGameObjectsWithTag("FireAmmo").Min(s => (s.transform.position.y - Player.transform.position.y - 0.2f) / 5f);

    static bool CannonballStopsInTheShield()
    {
        GameObject cannonball = GameObject.FindGameObjectWithTag("Cannonball");
        World.Run("hit ShieldCircle " + cannonball.name);
        return cannonball == null;
    }

    // Three bombs thrown at random bricks (the same brick may be picked again), each brick hit now a bomb.
    static bool ThreeBombsThrownOnBricks()
    {
        GameObject[] thrown = Engine.AllObjects.Where(g => g.name == "BonusManager.bonusBombEffect(Clone)").ToArray();
        return thrown.Length == 3 && thrown.All(t => Bricks.Any(b => b.CompareTag("Bomb") && Vector2.Distance(b.transform.position, t.transform.position) < 0.05f));
    }

    static bool CannonBreaksABrick()
    {
        GameObject cannon = Bonus.cannonBonus.GetComponent<CannonBonus>().cannons.First(c => c.activeSelf);
        GameObject brick = Bricks.First(b => b.name.StartsWith("SINGLE"));
        World.Run("hit " + cannon.name + " " + brick.name);
        return brick == null;
    }

    // Each bonus's effect, true while it lasts.
    static readonly Dictionary<BonusTypes, Func<bool>> Effect = new Dictionary<BonusTypes, Func<bool>>
    {
        [BonusTypes.FIREBALL] = () => Bonus.isFireBallBonusActive && Bricks.All(b => b.GetComponent<BoxCollider2D>().isTrigger),
        [BonusTypes.FIREAMMO] = () => Bonus.isFireAmmoBonusActive && NewestShotAge <= 0.15f + 1 / 60f,
        [BonusTypes.SLOWDOWN] = () => Bonus.isSlowDownBonusActive && Bonus.slowDownArea.activeSelf && Game.currentLevelEndTime == timeAtCatch,
        [BonusTypes.TINYBAR] = () => StickScaled(Mathf.Max(Mathf.Pow(0.8f, caught), 0.3f)),
        [BonusTypes.MAXIBAR] = () => StickScaled(Mathf.Min(Mathf.Pow(1.2f, caught), 3f)),
        [BonusTypes.LIFE] = () => GameConstants.Instance.CurrentLife == livesAtCatch + 1,
        [BonusTypes.TRIPLEBALL] = () => GameObject.FindGameObjectsWithTag("Ball").Length == 4 && Game.totalBallsOnScreen == 4,
        [BonusTypes.RANDOMBOMB] = ThreeBombsThrownOnBricks,
        [BonusTypes.SHIELD] = CannonballStopsInTheShield,
        [BonusTypes.HELPERCANNON] = () => Bonus.cannonBonus.transform.position == Game.ballController.transform.position && CannonBreaksABrick(),
        [BonusTypes.WALL] = () => Mathf.Abs(Bonus.wall.transform.position.y - (-3.6f)) < 0.01f,
    };

    // The random bomb skips a shift chain's brick, then takes the shifting brick (no BrickManager) picked next.
    [Fact]
    public void TheRandomBombReplacesAShiftingBrickPickedAfterAChainBrick()
    {
        World.New();
        Launch(12, "ShiftBricks 0 2", "ShiftSpawner 0 1");
        Assert.Equal(new[] { "ChainBrick1", "ChainBrick2", "ChainBrick3", "ShiftingBrick" }, Bricks.Select(b => b.name));
        int seed = Enumerable.Range(0, 1000).First(s =>
        {
            UnityEngine.Random.InitState(s);
            return UnityEngine.Random.Range(0, 4) < 3 && UnityEngine.Random.Range(0, 4) == 3;
        });
        UnityEngine.Random.InitState(seed);
        Bonus.StartCoroutine(Bonus.RandomBombActivated(3));
        World.Run("frames 30");
        Assert.Equal("Bomb", Bricks[3].tag);
        World.NoErrors();
    }

    // seconds: how long the effect lasts; 0: until a ball hits the wall; -1: for the rest of the turn. The
    // stick's scale stays within 0.3-3 when caught again and again.
    [Theory]
    [InlineData(BonusTypes.FIREBALL, 10, 1)]
    [InlineData(BonusTypes.FIREAMMO, 5, 1)]
    [InlineData(BonusTypes.SLOWDOWN, 10, 1)]
    [InlineData(BonusTypes.TINYBAR, -1, 1)]
    [InlineData(BonusTypes.TINYBAR, -1, 6)]
    [InlineData(BonusTypes.MAXIBAR, -1, 1)]
    [InlineData(BonusTypes.MAXIBAR, -1, 7)]
    [InlineData(BonusTypes.LIFE, -1, 1)]
    [InlineData(BonusTypes.TRIPLEBALL, -1, 1)]
    [InlineData(BonusTypes.RANDOMBOMB, -1, 1)]
    [InlineData(BonusTypes.SHIELD, 10.25f, 1)]
    [InlineData(BonusTypes.HELPERCANNON, 6, 1)]
    [InlineData(BonusTypes.WALL, 0, 1)]
    public void TheStickCatchingABonusActivatesItsEffect(BonusTypes type, float seconds, int catches)
    {
        World.New();
        string[] bonusRow = Enumerable.Range(0, 7).Select(i => "BONUS " + (-2.1f + 0.6f * i) + " 3").ToArray();
        Launch(72, bonusRow.Concat(new[] { "SINGLE -1.5 2", "SINGLE 0 2", "SINGLE 1.5 2", "CANNON 2.1 1" }).ToArray());
        LoseABallAndThrowAgain();
        Play(3);
        livesAtCatch = GameConstants.Instance.CurrentLife;
        for (int i = 1; i <= catches; i++) Catch(type, "BONUS" + i);
        caught = catches;
        timeAtCatch = Game.currentLevelEndTime;
        Play(1);
        Assert.True(Effect[type](), type + " on");
        if (seconds > 0)
        {
            Play(seconds - 1.5f);
            Assert.True(Effect[type](), type + " still on");
            Play(1);
            Assert.False(Effect[type](), type + " over");
        }
        if (seconds == 0)
        {
            World.Run("hit Ball Wall", "frames 15");
            Assert.False(Effect[type](), type + " over");
        }
        World.NoErrors();
    }

    // A spell chosen on the level map (Use... buttons) or in the level's SpellSelectionPanel.
    [Theory]
    [InlineData("UseFireAmmo", BonusTypes.FIREAMMO)]
    [InlineData("UseFireBall", BonusTypes.FIREBALL)]
    [InlineData("UseSlowDown", BonusTypes.SLOWDOWN)]
    [InlineData("FireAmmo", BonusTypes.FIREAMMO)]
    [InlineData("FireBall", BonusTypes.FIREBALL)]
    [InlineData("SlowDown", BonusTypes.SLOWDOWN)]
    public void AChosenSpellFiresOnTheFirstPlayingFrame(string button, BonusTypes spell)
    {
        World.New();
        foreach (string key in new[] { "FireAmmoInventory", "FireBallInventory", "SlowDownInventory" }) PlayerPrefs.SetInt(key, 1);
        for (int i = 1; i <= 11; i++) PlayerPrefs.SetInt("IsLevel" + i + "Completed", 3);
        PlayerPrefs.SetString("LastGiftDay", DateTime.Now.ToString("yyyyMMdd"));
        PlayerPrefs.SetString("LastRateUsDay", DateTime.Now.ToString("yyyyMMdd"));
        if (button.StartsWith("Use"))
            World.Run("scene SelectLevelScene", "frames 2", "tap Level12", "call LevelSelectUIManager.SpellSelected " + button, "frames 70", "frames 70");
        else
            World.Run("scene MainMenu", "level 12", "scene Act1", "frames 70", "call SpellSelectionPanel.SpellSelected " + button);
        Func<bool> fired = () => spell == BonusTypes.FIREAMMO ? Bonus.isFireAmmoBonusActive
            : spell == BonusTypes.FIREBALL ? Bonus.isFireBallBonusActive : Bonus.isSlowDownBonusActive;
        World.Run("touch 360 1000");
        Assert.Equal(GameState.IDLE, Game.gameState);
        Assert.False(fired());
        World.Run("release", "frames 1");
        Assert.True(fired());
        Assert.False(Game.isPreBonusSelected);
        Assert.Equal(2, GameConstants.Instance.FireAmmoInventory + GameConstants.Instance.FireBallInventory + GameConstants.Instance.SlowDownInventory);
        World.NoErrors();
    }

    // Seven bonuses on (the wall last, a dropped one still falling), then the ball lost or the last brick broken.
    [Theory]
    [InlineData("hit Ball BottomWall")]
    [InlineData("hit Ball SINGLE9")]
    public void LosingTheBallOrEndingTheLevelSwitchesEveryBonusOff(string ending)
    {
        World.New();
        Launch(72, Enumerable.Range(0, 8).Select(i => "BONUS " + (-2.1f + 0.6f * i) + " 3").Concat(new[] { "SINGLE 0 2" }).ToArray());
        LoseABallAndThrowAgain();
        BonusTypes[] on = { BonusTypes.FIREBALL, BonusTypes.FIREAMMO, BonusTypes.SLOWDOWN, BonusTypes.MAXIBAR, BonusTypes.SHIELD, BonusTypes.HELPERCANNON, BonusTypes.WALL };
        for (int i = 0; i < on.Length; i++) Catch(on[i], "BONUS" + (i + 1));
        World.Run("hit Ball BONUS8", "frames 20");
        Assert.True(Bonus.isFireBallBonusActive && Bonus.isFireAmmoBonusActive && Bonus.isSlowDownBonusActive && Bonus.slowDownArea.activeSelf);
        Assert.True(Player.shieldCircle.gameObject.activeSelf && Bonus.cannonBonus.activeSelf && Falling == 1);
        Assert.Equal(-3.6f, Bonus.wall.transform.position.y, 3);
        Assert.Equal(1.2f, Player.stickImage.transform.localScale.x);
        World.Run(ending, "frames 60");
        Assert.False(Bonus.isFireBallBonusActive || Bonus.isFireAmmoBonusActive || Bonus.isSlowDownBonusActive);
        Assert.False(Bonus.slowDownArea.activeSelf || Game.inGameUIManager.frozenTimeImage.activeSelf);
        Assert.False(Player.shieldCircle.gameObject.activeSelf || Bonus.cannonBonus.activeSelf);
        Assert.Equal(-5.2f, Bonus.wall.transform.position.y, 3);
        Assert.Equal(1f, Player.stickImage.transform.localScale.x);
        Assert.Equal(0, Falling);
        Assert.DoesNotContain(Bricks, b => b.GetComponent<BoxCollider2D>().isTrigger);
        World.NoErrors();
    }
}
