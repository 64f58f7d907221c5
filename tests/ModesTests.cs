using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bonus levels, boss levels and endless mode, through the start's Act and endless scenes.
public class ModesTests
{
    static GameManager Game => GameManager.Instance;
    static bool Exists(string name) => Engine.AllObjects.Any(g => g.name == name);
    static int Count(string name) => Engine.AllObjects.Count(g => g.name == name);

    // The ball kept in play: contacts come only from the test, so it is held where it is.
    static void Hold() => Game.ballController.StopBall();

    // Level 10, a bonus level: past its tutorial panel, the first brick thrown in and the ball thrown (its collider
    // is off for the second before).
    static void Bonus()
    {
        World.Run("scene MainMenu", "level 10", "scene Act1", "frames 60", "call InGameUIManager.ExitTutorialButtonPressed", "frames 70");
    }

    // Hits the thrown brick until it breaks; the "+N" text it leaves.
    static string BreakThrownBrick()
    {
        GameObject brick = Game.obstacleManager.bricks.Last();
        for (int i = 0; i < 5 && Game.obstacleManager.bricks.Contains(brick); i++) World.Run("hit Ball " + brick.name);
        return Engine.AllObjects.Last(g => g.name == "BonusText(Clone)").GetComponent<TextMesh>().text;
    }

    // A boss level of the act, the ball thrown and held.
    static void Boss(int level)
    {
        World.Run("scene MainMenu", "level " + level, "scene Act" + ((level - 1) / 30 + 1), "frames 70", "touch 360 1000", "release");
        Hold();
    }

    static float LifeBar => Game.inGameUIManager.bossLifePanel.bossLifeBar.fillAmount;

    // An endless course with the placed bricks, past its tutorial panel, the ball thrown and held.
    static void Endless(string scene, params string[] places)
    {
        World.Run(places.Select(p => "place " + p).ToArray());
        World.Run("scene MainMenu", "scene " + scene, "frames 30", "call InGameUIManager.ExitTutorialButtonPressed", "frames 70", "touch 360 1000", "release");
        Hold();
    }

    static float[] RowHeights => Game.obstacleManager.bricks.Where(b => b.name.EndsWith("(Clone)"))
        .Select(b => (float)Math.Round(b.transform.position.y, 2)).Distinct().OrderBy(y => y).ToArray();

    // Level 10: hard 3, medium 2; the bricks score 1 and 2 (the multiplier grows), so 1 or 3 points.
    [Theory]
    [InlineData(1, new[] { "+1" }, 1, 1)]
    [InlineData(2, new[] { "+1", "+2" }, 3, 3)]
    public void ABonusLevelScoresEachThrownBrickTimesTheMultiplierAndRatesTheScoreAfter30Seconds(int bricks, string[] texts, int score, int stars)
    {
        World.New();
        Bonus();
        Assert.Single(Game.obstacleManager.bricks);
        Assert.Equal(200f, World.Find("Star2Limit").transform.localPosition.y, 3);
        Assert.Equal(texts, Enumerable.Range(0, bricks).Select(_ => BreakThrownBrick()).ToArray());
        World.Run("frames 1");
        Assert.Single(Game.obstacleManager.bricks);
        Assert.Equal(score.ToString(), World.Get<Text>("BonusLevelScoreText").text);
        Assert.Equal(score / 3f, World.Get<Image>("BonusBarImage").fillAmount, 3);
        Assert.False(Game.isGameFinished);
        World.Run("frames 1800");
        Assert.True(Game.isGameFinished);
        Assert.Equal(stars, PlayerPrefs.GetInt("IsLevel10Completed"));
        World.NoErrors();
    }

    [Theory]
    [InlineData("BottomWall")]
    [InlineData("TopWall")]
    public void TheMultiplierResetsWhenTheBallIsRespawned(string wall)
    {
        World.New();
        Bonus();
        BreakThrownBrick();
        BreakThrownBrick();
        Assert.Equal(3, Game.bonusLevelManager.currentMultiplier);
        World.Run("hit Ball " + wall);
        Assert.Equal(1, Game.bonusLevelManager.currentMultiplier);
        World.Run("frames 65");
        Assert.Equal(Vector3.zero, World.Find("SpawningPoint").transform.position);
        Assert.True(Game.ballController.ballRigidbody.velocity.y < 0);
        Assert.Equal("+1", BreakThrownBrick());
        World.NoErrors();
    }

    // Life 10: a hit takes a tenth, a mega spin's hit three; the death completes the level.
    [Fact]
    public void TheBossLifeBarFallsWithEachHitAndTheBossDeathCompletesTheLevel()
    {
        World.New();
        Boss(15);
        Assert.True(World.Find("BossLifePanel").activeSelf);
        Assert.Equal(1f, LifeBar);
        World.Run("hit Ball Boss");
        Assert.Equal(0.9f, LifeBar, 3);
        World.Run("touch 360 300", "drag 510 300", "hit Ball Player", "hit Ball Boss");
        Assert.Equal(0.6f, LifeBar, 3);
        for (int i = 0; i < 6 && !Game.isGameFinished; i++) World.Run("hit Ball Boss");
        Assert.True(Game.isGameFinished);
        Assert.Equal(0f, LifeBar);
        World.Run("frames 120");
        Assert.False(Exists("Boss"));
        Assert.True(World.Find("WinPanel").activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("IsLevel15Completed"));
        World.NoErrors();
    }

    // Two hits, then 2 s of play: the act's spells toward the player's row; at 10 s every act but the first
    // has healed a hit (ACT2 by draining a minion).
    [Theory]
    [InlineData(15, 1, 0.8f)]
    [InlineData(45, 1, 0.9f)]
    [InlineData(75, 1, 0.9f)]
    [InlineData(105, 3, 0.9f)]
    [InlineData(135, 2, 0.9f)]
    [InlineData(165, 1, 0.9f)]
    [InlineData(180, 1, 0.9f)]
    public void EachActsBossCastsItsSpellsAtThePlayerAndHealsAsItsActDoes(int level, int spells, float lifeAt10s)
    {
        World.New();
        Boss(level);
        World.Run("hit Ball Boss", "hit Ball Boss");
        Hold();
        Assert.Equal(0.8f, LifeBar, 3);
        int minions = Count("Minion1") + Count("Minion2") + Count("Minion(Clone)");
        World.Run("frames 125");
        GameObject[] cast = Engine.AllObjects.Where(g => g.name == "Spell(Clone)").ToArray();
        Assert.Equal(spells, cast.Length);
        Assert.All(cast, s => Assert.True(s.GetComponent<Rigidbody2D>().velocity.y < 0));
        World.Run("frames 500");
        Assert.Equal(lifeAt10s, LifeBar, 3);
        Assert.Equal(level == 45 ? minions - 1 : minions, Count("Minion1") + Count("Minion2") + Count("Minion(Clone)"));
        World.NoErrors();
    }

    [Fact]
    public void TheAct5BossShrinksAndHidesItsPlanetThenGrowsBack()
    {
        World.New();
        Boss(135);
        World.Run("frames 120");
        Assert.False(World.Find("BossPlanet").activeSelf);
        Assert.True(World.Find("Boss").transform.localScale.x < 1f);
        World.Run("frames 500");
        Assert.True(World.Find("BossPlanet").activeSelf);
        Assert.Equal(1.2f, World.Find("Boss").transform.localScale.x, 3);
        World.NoErrors();
    }

    [Fact]
    public void TheFinalBossPatrolsAndItsSonicBeamPushesTheBall()
    {
        World.New();
        Boss(180);
        World.Run("frames 240");
        Assert.True(World.Find("Boss").transform.position.x > 1f);
        Assert.False(World.Find("SonicBeam").activeSelf);
        Hold();
        World.Run("frames 120");
        Assert.True(World.Find("SonicBeam").activeSelf);
        Vector2 away = (Game.ballController.transform.position - World.Find("Boss").transform.position).normalized;
        Assert.True(Vector2.Dot(Game.ballController.ballRigidbody.velocity.normalized, away) > 0.9f);
        World.NoErrors();
    }

    // ACT2's boss lets out a minion when hit; a minion walks, shows its life bar when hit and dies at 3 hits.
    [Fact]
    public void AMinionWalksTakesHitsAndDies()
    {
        World.New();
        Boss(45);
        World.Run("hit Ball Boss");
        Hold();
        Assert.Equal(1, Count("Minion(Clone)"));
        Assert.Equal(4, Game.obstacleManager.totalOpponents);
        GameObject minion = World.Find("Minion1");
        Vector3 start = minion.transform.position;
        World.Run("frames 30");
        Assert.NotEqual(start, minion.transform.position);
        World.Run("hit Ball Minion1");
        Assert.True(minion.transform.Find("MinionLifeBar").gameObject.activeSelf);
        Assert.Equal(2 / 3f, minion.transform.Find("MinionLifeBar/MinionLifeBarFront").localScale.x, 3);
        World.Run("hit Ball Minion1", "hit Ball Minion1");
        Assert.Equal(3, Game.obstacleManager.totalOpponents);
        World.Run("frames 70");
        Assert.False(Exists("Minion1"));
        Assert.False(Game.isGameFinished);
        World.NoErrors();
    }

    [Fact]
    public void AnEndlessCourseLaysFiveRowsThenARowEachIntervalFasterAsTimePassesAndScoresEachBrick()
    {
        World.New();
        Endless("Level02", "EndlessTRIPLE 0.3 0");
        Assert.Equal(2, Game.endlessLevelLevel);
        Assert.Equal(41, Game.obstacleManager.bricks.Count);
        Assert.Equal(new[] { 2.7f, 3.3f, 3.9f, 4.5f, 5.1f }, RowHeights);
        World.Run("hit Ball EndlessTRIPLE1");
        Assert.True(World.Find("EndlessTRIPLE1").transform.Find("DoubleLock").gameObject.activeSelf);
        World.Run("hit Ball EndlessTRIPLE1", "hit Ball EndlessTRIPLE1");
        Hold();
        Assert.Equal("3", World.Get<Text>("EndlessScoreText").text);
        World.Run("frames 300");
        Assert.Equal(48, Game.obstacleManager.bricks.Count);
        Assert.Equal(new[] { 2.1f, 2.7f, 3.3f, 3.9f, 4.5f, 5.1f }, RowHeights);
        Assert.Equal(5f, Game.endlessLevelSlidingTreshold);
        World.Run("frames 1700");
        Assert.True(Game.currentLevelEndTime > 30);
        Assert.Equal(4.0625f, Game.endlessLevelSlidingTreshold);
        World.NoErrors();
    }

    // The first bomb sets off the second, whose blast breaks the DOUBLE: 1 + 1 + 2, each brick counted once.
    [Fact]
    public void BombsChainAndEachBrickTheyBreakScoresOnce()
    {
        World.New();
        Endless("Level0", "EndlessBOMB -0.3 0", "EndlessBOMB 0.3 0", "EndlessDOUBLE 0.9 0", "EndlessSINGLE 2.1 0");
        World.Run("hit Ball EndlessBOMB1");
        Assert.Equal(new[] { "EndlessSINGLE4" }, Game.obstacleManager.bricks.Where(b => !b.name.EndsWith("(Clone)")).Select(b => b.name));
        Assert.Equal(4, Game.obstacleManager.endlessLevelScore);
        World.NoErrors();
    }

    // A mega spin breaks the bonus brick and deals 3 to the bricks within two widths; the bonus drops.
    [Fact]
    public void AMegaSpinDamagesTheNeighboursAndABonusBrickDropsABonus()
    {
        World.New();
        Endless("Level0", "EndlessBONUS 0 0", "EndlessTRIPLE 1.2 0", "EndlessTRIPLE -1.8 0");
        World.Run("touch 360 300", "drag 510 300", "hit Ball Player", "hit Ball EndlessBONUS1");
        Assert.Equal(new[] { "EndlessTRIPLE3" }, Game.obstacleManager.bricks.Where(b => !b.name.EndsWith("(Clone)")).Select(b => b.name));
        Assert.Equal(4, Game.obstacleManager.endlessLevelScore);
        Assert.Single(GameObject.FindGameObjectsWithTag("Bonus"));
        World.NoErrors();
    }

    // The lowest row steps down until the next step would reach the stick: the run ends, its score is kept
    // (PlayerPrefs, or the server for a signed-in player) and shows as the best on the next run.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ARowReachingTheStickEndsTheRunAndItsScoreShowsAsTheBest(bool signedIn)
    {
        World.New();
        if (signedIn)
            World.Run("scene MainMenu", "frames 2", "call MainMenuSettings.LoginButtonPressed", "call SigninSettings.NewUserButtonPressed", "frames 1",
                "type CreateUserEmail e" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org", "type CreateUserName Ann",
                "type CreateUserPassword pw", "type CreateUserConfirmPassword pw", "call CreateUserSettings.StartCreateingUserProcess", "frames 2");
        Endless("Level0", "EndlessDOUBLE 0.3 0");
        World.Run("hit Ball EndlessDOUBLE1", "hit Ball EndlessDOUBLE1");
        Hold();
        for (int i = 0; i < 80 && !Game.isGameFinished; i++) World.Run("frames 60");
        Assert.True(Game.isGameFinished);
        Assert.Equal(-2.7f, RowHeights[0], 3);
        Assert.Equal(signedIn ? 0 : 2, PlayerPrefs.GetInt("ENDLESSLEVELSCORE"));
        World.Run("scene Level0", "frames 30", "call InGameUIManager.ExitTutorialButtonPressed", "frames 70");
        Assert.Equal("2", World.Get<Text>("EndlessBestScoreText").text);
        World.NoErrors();
    }
}
