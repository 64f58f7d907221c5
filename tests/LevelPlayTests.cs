/*
 * Tests play inside a level's act scene: screen fitting, aiming and launching, the stick's bounce
 * and spins, each brick type, bombs, bonuses and cannons, winning and its stars, losing a ball or
 * a life, pausing, random pick-ups and score posting. Open places bricks, picks the level from the
 * main menu and loads its act; level L lives in Act (L - 1) / 30 + 1, so 12 is in Act1 and 179 in
 * Act6. Hits are given as "hit A B" commands. Placed objects are named by type plus a number that
 * counts all placements in order: "DOUBLE …", "TRIPLE …", "SINGLE …" become DOUBLE1, TRIPLE2 and
 * SINGLE3. NextRollIn steers the game's next percent roll for the chance tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Playing a level: the start's level scenes, on the layouts the tests place.
public class LevelPlayTests
{
    static GameManager Game => GameManager.Instance;

    // The level's act scene with the placed bricks, before its first frame.
    static void Open(int level, params string[] places)
    {
        // The place commands run before the act loads, so the level is built with these bricks.
        World.Run(places.Select(p => "place " + p).ToArray());
        World.Run("scene MainMenu", "level " + level, "scene Act" + ((level - 1) / 30 + 1));
    }

    // Past the starting animation, the ball thrown straight up.
    static void Launch(int level, params string[] places)
    {
        Open(level, places);
        // The press at (360, 1000), high above the ball, followed by the release throws the ball
        // straight up.
        World.Run("frames 70", "touch 360 1000", "release");
    }

    static void Near(Vector2 expected, Vector2 actual) => Assert.True(Vector2.Distance(expected, actual) < 0.01f, expected + " != " + actual);
    /// <summary>
    /// Converts a screen pixel to a world point with the main camera at z = 0.
    /// </summary>
    static Vector2 World2(float px, float py) => Camera.main.ScreenToWorldPoint(new Vector3(px, py, 0));
    static bool Exists(string name) => Engine.AllObjects.Any(g => g.name == name);
    /// <summary>
    /// Gives the names in the order of the obstacle manager's list, which the tests compare as
    /// whole arrays.
    /// </summary>
    static string[] Bricks => Game.obstacleManager.bricks.Select(b => b.name).ToArray();

    // Seeds Random so that the game's next Random.Range(0, 100) falls in [from, to).
    static void NextRollIn(int from, int to)
    {
        // Tries seeds 0 to 999 and takes the first whose first Random.Range(0, 100) falls in the
        // range; First throws if none does. The range [0, 12), for example, stops at the first
        // seed that rolls below 12.
        int seed = Enumerable.Range(0, 1000).First(s => { Random.InitState(s); int roll = Random.Range(0, 100); return roll >= from && roll < to; });
        // Re-seeds with the chosen seed, because the search has already used up that seed's roll.
        Random.InitState(seed);
    }

    // The scene is laid out for 720 x 1280; on a wider screen the walls and the stick's reach go to its edges.
    [Fact]
    public void OnAWiderScreenTheWallsMoveToItsEdges()
    {
        World.New();
        // Widened before Open so the level lays out for 900 pixels. The finally block puts back
        // the 720 that other tests assume.
        Screen.width = 900;
        try
        {
            Open(12);
            World.Run("frames 2");
            Assert.Equal(Game.screenRightPoint, World.Find("RightWall").transform.position.x, 3);
            // The stick's usable right edge lies 0.25 inside the screen's right edge.
            Assert.Equal(Game.screenRightPoint - 0.25f, Game.screenBorders.usableXRight, 3);
        }
        finally { Screen.width = 720; }
    }

    [Fact]
    public void ALevelReadsItsParametersAndOpensTheStartPanelAfterTheStartingAnimation()
    {
        World.New();
        Open(12);
        World.Run("frames 2");
        Assert.True(World.Find("Level12").activeSelf);
        // Level 12's star times are 95, 110 and 135 seconds, with 8 bricks in a row. The first
        // slot is the same top-left cell as the designer's grid.
        Assert.Equal(new[] { 95, 110, 135 }, new[] { Game.currentLevelHardTime, Game.currentLevelMediumTime, Game.currentLevelLowTime });
        Assert.Equal(8, Game.maxObstaclesInRow);
        Assert.Equal(new Vector2(-2.1f, 3.9f), Game.slotPositions[0]);
        Assert.Equal(8, Bricks.Length);
        // Until the starting animation ends, the game waits in START with the ball hidden. After
        // 70 frames the ball appears and the spell panel opens.
        Assert.Equal(GameState.START, Game.gameState);
        Assert.False(Game.ballController.gameObject.activeSelf);
        World.Run("frames 70");
        Assert.True(Game.playerController.isStartingAnimEnd);
        Assert.True(Game.ballController.gameObject.activeSelf);
        Assert.True(World.Find("SpellSelectionPanel").activeSelf);
        World.NoErrors();
    }

    [Theory]
    [InlineData(1, true)]
    [InlineData(5, false)]
    public void EarlyLevelsOpenTheTutorialAndTheHandShowsBelowLevel4(int level, bool hand)
    {
        World.New();
        Open(level);
        World.Run("frames 10");
        Assert.True(World.Find("TutorialPanel").activeSelf);
        Assert.False(Game.ballController.gameObject.activeSelf);
        // Closing the tutorial and waiting 70 frames leaves the game in START, with the starting
        // animation finished.
        World.Run("call InGameUIManager.ExitTutorialButtonPressed", "frames 70");
        Assert.False(World.Find("TutorialPanel").activeSelf);
        Assert.Equal(GameState.START, Game.gameState);
        Assert.True(Game.playerController.isStartingAnimEnd);
        World.Run("touch 360 1000", "drag 360 1000");
        // Levels 1 and 5 both open the tutorial, but only levels below 4 show the hand when
        // aiming.
        Assert.Equal(hand, World.Find("TutorialHand").activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void APressShowsTheDotsADragAimsAndAReleaseLaunches()
    {
        World.New();
        Open(12);
        World.Run("frames 70", "touch 360 1000");
        PlayerController player = Game.playerController;
        Vector2 ball = Game.ballController.transform.position;
        Assert.Equal(GameState.IDLE, Game.gameState);
        Assert.True(player.isDotsAppeared);
        // The tenth aiming dot sits under the finger.
        Near(World2(360, 1000), player.dots[9].transform.position);
        World.Run("drag 500 1000", "release");
        Vector2 aim = (World2(500, 1000) - ball).normalized;
        Assert.Equal(GameState.PLAYING, Game.gameState);
        Assert.True(Game.isCountingTime);
        // The ball leaves at speed 6 along the line from the ball to the released finger.
        Near(aim * 6, Game.ballController.ballRigidbody.velocity);
        World.Run("touch 700 300", "drag 710 300");
        // A finger past the right edge stops the stick with its half-width inside usableXRight. A
        // finger inside the bounds moves the stick's centre right under it.
        Assert.Equal(Game.screenBorders.usableXRight - player.playerStickWidth / 2, player.transform.position.x, 3);
        World.Run("drag 300 300");
        Assert.Equal(World2(300, 300).x, player.transform.position.x, 3);
        World.NoErrors();
    }

    [Fact]
    public void ASecondAimStartedNearTheBallIsNotCancelledAtOnce()
    {
        World.New();
        Launch(12);
        // After the ball is lost, a press at (360, 307), close to the ball resting above the
        // stick, starts a new aim, and the state must stay IDLE until the release.
        World.Run("frames 10", "hit Ball BottomWall", "frames 60", "touch 360 307");
        Assert.Equal(GameState.IDLE, Game.gameState);
        World.Run("drag 360 1000", "release");
        Assert.Equal(GameState.PLAYING, Game.gameState);
        World.NoErrors();
    }

    [Fact]
    public void AHitOnTheStickSendsTheBallAwayFromWhereItHit()
    {
        World.New();
        Launch(12);
        // The stick is moved right, to x = 500, so the ball lands left of the stick's centre.
        World.Run("frames 20", "touch 500 300", "release", "frames 1");
        // The expected direction runs from the stick to the ball raised by one unit, which here
        // points up and to the left.
        Vector3 away = Game.ballController.transform.position + Vector3.up - Game.playerController.transform.position;
        World.Run("hit Ball Player");
        Vector2 velocity = Game.ballController.ballRigidbody.velocity;
        Near(((Vector2)away).normalized, velocity.normalized);
        Assert.True(velocity.x < 0);
        World.NoErrors();
    }

    // A finger moving 40, 80 or 150 pixels in the frame before the stick hit; the ball then hits a DOUBLE and a TRIPLE.
    [Theory]
    [InlineData(40, "normal", new[] { "DOUBLE1", "TRIPLE2", "SINGLE3" })]
    [InlineData(80, "destructive", new[] { "TRIPLE2", "SINGLE3" })]
    [InlineData(150, "mega", new[] { "SINGLE3" })]
    public void AFastFingerSpinsTheBallAndTheSpinDamagesBricks(int pixels, string spin, string[] left)
    {
        World.New();
        Launch(12, "DOUBLE -1.5 3", "TRIPLE 1.5 3", "SINGLE 0 1");
        // The drag of 40, 80 or 150 pixels happens in the frame of the hit. Normal spin takes one
        // hit off each brick, destructive spin breaks the DOUBLE at once, and mega spin breaks
        // both bricks.
        World.Run("frames 10", "touch 360 300", "drag " + (360 + pixels) + " 300", "hit Ball Player");
        BallController ball = Game.ballController;
        Assert.Equal(spin, ball.isMegaSpin ? "mega" : ball.isDestructiveSpin ? "destructive" : ball.isNormalSpin ? "normal" : "none");
        World.Run("hit Ball DOUBLE1", "hit Ball TRIPLE2");
        Assert.Equal(left, Bricks);
        World.NoErrors();
    }

    // Level 179: 5 + 17 % for a mega spin, capped at 12 %; a roll of 12..21 gives no life.
    [Theory]
    [InlineData(0, 12, 5)]
    [InlineData(12, 22, 4)]
    public void AMegaSpinGivesALifeAtMost12PercentOfTheTime(int rollFrom, int rollTo, int lives)
    {
        World.New();
        Launch(179);
        // The first ball is lost, costing one of the five lives. The relaunched ball then gets a
        // 360-pixel drag in the frame of the hit, which is well past the mega threshold.
        World.Run("frames 10", "hit Ball BottomWall", "frames 40", "touch 360 1000", "release", "frames 20", "touch 200 300", "drag 560 300");
        NextRollIn(rollFrom, rollTo);
        World.Run("hit Ball Player");
        Assert.True(Game.ballController.isMegaSpin);
        // A roll under 12 gives the lost life back (4 becomes 5); a roll of 12 to 21 leaves 4.
        Assert.Equal(lives, GameConstants.Instance.CurrentLife);
        World.NoErrors();
    }

    [Fact]
    public void AWallHitBouncesTheBall()
    {
        World.New();
        Open(12);
        // Dragging to x = 200 aims the launch left, so the ball is moving left before it reaches
        // the left wall.
        World.Run("frames 70", "touch 360 1000", "drag 200 1000", "release", "frames 10");
        AudioSource wallSound = SoundManager.Instance.ballCollideWithWalls;
        int played = wallSound.PlayCount;
        Vector2 before = Game.ballController.ballRigidbody.velocity;
        World.Run("hit Ball LeftWall");
        Vector2 after = Game.ballController.ballRigidbody.velocity;
        // The wall reverses the horizontal direction and keeps the ball going up, and the wall
        // sound plays exactly once.
        Assert.True(before.x < 0 && after.x > 0 && after.y > 0);
        Assert.Equal(played + 1, wallSound.PlayCount);
        World.NoErrors();
    }

    [Theory]
    [InlineData("hit Ball BottomWall")]
    [InlineData("frames 700")]
    public void TheBallIsLostThroughTheBottomOrOffTheScreen(string loss)
    {
        World.New();
        Launch(12);
        // Seven hundred frames let a ball that has not been hit leave the screen, which counts as
        // the same loss as hitting the bottom wall.
        World.Run("frames 10", loss, "frames 40");
        Assert.Equal(1, Game.currentLevelDeathCount);
        Assert.Equal(GameState.START, Game.gameState);
        Assert.False(Game.isCountingTime);
        World.NoErrors();
    }

    [Theory]
    [InlineData("SINGLE", 1)]
    [InlineData("DOUBLE", 2)]
    [InlineData("TRIPLE", 3)]
    [InlineData("INVISIBLE", 3)]
    [InlineData("CANNON", 2)]
    [InlineData("UNDESTRUCTIBLE", 20)]
    public void EachBrickTakesItsNumberOfHitsThenLeavesTheLists(string type, int hits)
    {
        World.New();
        // The second SINGLE, far away at (2.1, 0), keeps the level going when the tested brick
        // breaks.
        Launch(12, type + " 0 3", "SINGLE 2.1 0");
        GameObject brick = World.Find(type + "1");
        ObstacleManager obstacles = Game.obstacleManager;
        // An INVISIBLE brick is hidden until its first hit.
        Assert.Equal(type != "INVISIBLE", brick.GetComponent<SpriteRenderer>().enabled);
        // Gives hits - 1 hits, for example 19 for UNDESTRUCTIBLE. The brick must still be visible
        // and in one of the two lists; undestructible bricks are kept in their own list.
        for (int i = 1; i < hits; i++) World.Run("hit Ball " + type + "1");
        Assert.True(brick.GetComponent<SpriteRenderer>().enabled);
        Assert.Contains(brick, obstacles.bricks.Concat(obstacles.undestructibleBricks));
        World.Run("hit Ball " + type + "1");
        Assert.DoesNotContain(brick, obstacles.bricks.Concat(obstacles.undestructibleBricks));
        Assert.False(Exists(type + "1"));
        World.NoErrors();
    }

    [Fact]
    public void ATopBreakableBrickBreaksOnlyFromTheTop()
    {
        World.New();
        Launch(12, "TOPBREAKABLE 0 3", "SINGLE 2.1 0");
        // A hit on the solid part of a top-breakable brick leaves it in the list. Only a hit on
        // the brick itself breaks it.
        World.Run("hit Ball TopBreakableSolidCollider");
        Assert.Contains("TOPBREAKABLE1", Bricks);
        World.Run("hit Ball TOPBREAKABLE1");
        Assert.DoesNotContain("TOPBREAKABLE1", Bricks);
        World.NoErrors();
    }

    // A bomb in the blast goes off too; a brick in both blasts takes one blast's damage.
    [Theory]
    [InlineData("DOUBLE 0.6 3", "SINGLE -0.6 3.3", "SINGLE4")]
    [InlineData("BOMB 0.6 3", "TRIPLE 0.3 3.3", "TRIPLE3,SINGLE4")]
    public void ABombHurtsTheBricksAroundIt(string second, string third, string left)
    {
        World.New();
        // Bricks are numbered BOMB1, then the second and third entries as 2 and 3, then the
        // distant SINGLE4.
        Launch(12, "BOMB 0 3", second, third, "SINGLE 2.1 0");
        World.Run("hit Ball BOMB1");
        // In row one the blast breaks the DOUBLE and the SINGLE beside it. In row two the second
        // bomb goes off too, and the TRIPLE between the bombs survives even though it lies in both
        // blasts.
        Assert.Equal(left.Split(','), Bricks);
        World.NoErrors();
    }

    [Fact]
    public void ABonusBrickDropsABonus()
    {
        World.New();
        Launch(12, "BONUS 0 3", "SINGLE 2.1 0");
        World.Run("hit Ball BONUS1");
        GameObject bonus = GameObject.FindGameObjectWithTag("Bonus");
        Assert.NotNull(bonus.GetComponent<BonusProperties>());
        // The bonus appears where the brick stood.
        Near(new Vector2(0, 3), bonus.transform.position);
        World.NoErrors();
    }

    [Fact]
    public void ACannonFiresCannonballsDownWhileTheTimeRuns()
    {
        World.New();
        Launch(12, "CANNON 0 3", "SINGLE 2.1 0");
        Assert.Null(GameObject.FindGameObjectWithTag("Cannonball"));
        // No cannonball exists before these 250 frames; afterwards one is moving down at speed 2.
        World.Run("frames 250");
        Vector2 velocity = GameObject.FindGameObjectWithTag("Cannonball").GetComponent<Rigidbody2D>().velocity;
        Assert.True(velocity.y < 0);
        Assert.Equal(2f, velocity.magnitude, 3);
        World.NoErrors();
    }

    [Fact]
    public void AMonsterBrickLetsOutAMonsterThatMustDieToWin()
    {
        World.New();
        Launch(12, "SINGLEMONSTER 0 2");
        // Three hits break the monster brick and release one opponent. With no bricks left, the
        // level is still not won.
        World.Run("hit Ball SINGLEMONSTER1", "hit Ball SINGLEMONSTER1", "hit Ball SINGLEMONSTER1");
        Assert.Empty(Bricks);
        Assert.Equal(1, Game.obstacleManager.totalOpponents);
        Assert.False(Game.isGameFinished);
        // Five hits kill the monster, which brings the opponent count to 0 and only then finishes
        // the game.
        for (int i = 0; i < 5; i++) World.Run("hit Ball Monster(Clone)");
        Assert.Equal(0, Game.obstacleManager.totalOpponents);
        Assert.True(Game.isGameFinished);
        World.NoErrors();
    }

    [Fact]
    public void TheBrickDestroyerComesForTheLastBricks()
    {
        World.New();
        Launch(12, "SINGLE 0 3", "SINGLE 2.1 0");
        // After 660 frames the ball is relaunched. The destroyer is still absent 200 frames later
        // and appears at the brick at (0, 3) within the next 120 frames.
        World.Run("frames 660", "touch 360 1000", "release", "frames 200");
        Assert.False(Exists("BrickDestroyer(Clone)"));
        World.Run("frames 60", "frames 60");
        Near(new Vector2(0, 3), World.Find("BrickDestroyer(Clone)").transform.position);
        World.Run("hit BrickDestroyer(Clone) SINGLE1");
        Assert.Equal(new[] { "SINGLE2" }, Bricks);
        World.NoErrors();
    }

    [Fact]
    public void TheLastBrickWinsTheLevelWithStarsAndTheWinPanel()
    {
        World.New();
        Launch(12, "SINGLE 0 3");
        World.Run("frames 60", "hit Ball SINGLE1");
        Assert.True(Game.isGameFinished);
        // A clean win on level 12 stores three stars, both in PlayerPrefs and in the current star
        // count.
        Assert.Equal(3, PlayerPrefs.GetInt("IsLevel12Completed"));
        Assert.Equal(3, GameConstants.Instance.CurrentStars);
        World.Run("frames 60");
        Assert.True(World.Find("WinPanel").activeSelf);
        // Sixty frames after the win, the panel shows CalculateScore's value and the ball has been
        // moved to GameWonArmadilloPos. After 160 more frames the third star and the leaderboard
        // are shown.
        Assert.Equal(Game.CalculateScore().ToString(), World.Get<Text>("LevelCompleteTimeText").text);
        Near(World.Find("GameWonArmadilloPos").transform.position, Game.ballController.transform.position);
        World.Run("frames 160");
        Assert.True(World.Find("Star3").activeSelf);
        Assert.True(World.Find("LeaderBoard").activeSelf);
        World.NoErrors();
    }

    // Level 12: 3 stars up to 95 s, 2 up to 110 s, else 1.
    [Theory]
    [InlineData(95f, 3)]
    [InlineData(95.01f, 2)]
    [InlineData(110f, 2)]
    [InlineData(110.01f, 1)]
    public void TheStarsFollowTheLevelTimes(float seconds, int stars)
    {
        World.New();
        Launch(12, "SINGLE 0 3");
        // The end time is set just before the last hit, so the stars follow it. The limits are
        // inclusive: 95 gives 3 stars and 95.01 gives 2.
        Game.currentLevelEndTime = seconds;
        World.Run("hit Ball SINGLE1");
        Assert.Equal(stars, PlayerPrefs.GetInt("IsLevel12Completed"));
        World.NoErrors();
    }

    [Fact]
    public void AWorseResultKeepsTheStars()
    {
        World.New();
        // A stored three stars must survive a 120-second finish, which alone would give one star.
        PlayerPrefs.SetInt("IsLevel12Completed", 3);
        Launch(12, "SINGLE 0 3");
        Game.currentLevelEndTime = 120;
        World.Run("hit Ball SINGLE1");
        Assert.Equal(3, PlayerPrefs.GetInt("IsLevel12Completed"));
        World.NoErrors();
    }

    // After the win panel's stars, the confirmation gives the gift 15 % of the time (a roll under 15).
    static void ConfirmTheWinWithARoll(int rollFrom, int rollTo)
    {
        // Waits 240 frames so the win panel's stars finish before the roll is seeded and the win
        // is confirmed.
        World.New();
        Launch(12, "SINGLE 0 3");
        World.Run("frames 60", "hit Ball SINGLE1", "frames 240");
        NextRollIn(rollFrom, rollTo);
        World.Run("call GameWonExecutions.ConfirmGameWonButton", "frames 80");
    }

    [Fact]
    public void ConfirmingTheWinGivesAGemGift15PercentOfTheTime()
    {
        // The ad counter is read before the run, because the check compares the count before and
        // after.
        int ads = UM_AdManager.InterstitialsShown;
        ConfirmTheWinWithARoll(0, 15);
        Assert.Equal(ads, UM_AdManager.InterstitialsShown);
        Assert.True(World.Find("GiftPanel").activeSelf);
        // The gift gives one gem, shows the gift panel and stays in Act1, with no ad shown.
        Assert.Equal(1, GameConstants.Instance.CurrentGem);
        Assert.Equal("Act1", SceneManager.GetActiveScene().name);
        World.NoErrors();
    }

    [Fact]
    public void ConfirmingTheWinOtherwiseShowsAnAdAndReturnsToTheLevelMap()
    {
        int ads = UM_AdManager.InterstitialsShown;
        ConfirmTheWinWithARoll(15, 100);
        Assert.Equal(ads + 1, UM_AdManager.InterstitialsShown);
        // Without the gift, one interstitial is shown and the level map loads.
        Assert.Equal("SelectLevelScene", SceneManager.GetActiveScene().name);
        World.NoErrors();
    }

    // Losing the last ball: a death, and a life unless the level is free to play (three stars before).
    [Theory]
    [InlineData(5, false, 4, "SpellSelectionPanel")]
    [InlineData(1, false, 0, "PurchaseLifePanel")]
    [InlineData(1, true, 1, "SpellSelectionPanel")]
    public void LosingTheBallTakesALifeExceptOnFreeLevels(int lives, bool free, int livesAfter, string panel)
    {
        World.New();
        PlayerPrefs.SetInt("CurrentLife", lives);
        World.Run("scene MainMenu", "level 12");
        // Set after the level is chosen and before the act loads, so the loaded level plays as
        // free to play.
        Game.isFreeToPlayLevel = free;
        World.Run("scene Act1", "frames 70", "touch 360 1000", "release", "frames 10", "hit Ball BottomWall", "frames 40");
        Assert.Equal(1, Game.currentLevelDeathCount);
        // With 5 lives, one is lost and the spell panel opens for another try. With 1 life, 0
        // remain and the life shop opens. A free level keeps its 1 life.
        Assert.Equal(livesAfter, GameConstants.Instance.CurrentLife);
        Assert.True(World.Find(panel).activeSelf);
        World.NoErrors();
    }

    // A life lost in a level stays lost in the next start, which reads the saved PlayerPrefs back.
    [Fact]
    public void ALostLifeStaysLostAfterTheGameIsClosed()
    {
        World.New();
        PlayerPrefs.SetInt("CurrentLife", 2);
        Launch(12, "SINGLE 0 3");
        // Losing the only ball leaves 1 of 2 lives. After World.Restart the main menu must read 1
        // back from PlayerPrefs.
        World.Run("hit Ball BottomWall", "frames 120");
        World.Restart();
        World.Run("scene MainMenu", "frames 2");
        Assert.Equal(1, GameConstants.Instance.CurrentLife);
        World.NoErrors();
    }

    [Fact]
    public void PauseFreezesAndResumeCountsDownThreeSeconds()
    {
        World.New();
        Launch(12);
        World.Run("frames 10", "call InGameUIManager.PauseButtonPressed");
        Vector3 ball = Game.ballController.transform.position;
        // Pausing sets the time scale to 0 and the state to FREEZE.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(GameState.FREEZE, Game.gameState);
        Assert.True(World.Find("PausePanel").activeSelf);
        // A second press resumes. After 170 frames the ball still has not moved and the countdown
        // shows "1"; 15 more frames finish it, restoring PLAYING and a time scale of 1.
        World.Run("frames 30", "call InGameUIManager.PauseButtonPressed", "frames 170");
        Assert.Equal(ball, Game.ballController.transform.position);
        Assert.Equal("1", World.Get<Text>("CountDownText").text);
        World.Run("frames 15");
        Assert.Equal(GameState.PLAYING, Game.gameState);
        Assert.Equal(1f, Time.timeScale);
        World.NoErrors();
    }

    [Theory]
    [InlineData("ExitButtonPressed", "SelectLevelScene", 1)]
    [InlineData("ReplayButtonPressed", "Act1", 2)]
    public void ThePausePanelLeavesOrReplaysTheLevel(string button, string scene, int loads)
    {
        World.New();
        Launch(12);
        World.Run("call InGameUIManager.PauseButtonPressed", "call InGameUIManager." + button, "frames 70");
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        // The loads are counted from the engine's "scene" log lines: exiting loads the map once,
        // and replaying loads Act1 a second time after Launch's first load.
        Assert.Equal(loads, Debug.Lines.Count(l => l == "[engine] scene " + scene));
        World.NoErrors();
    }

    [Fact]
    public void TheRandomGemComesInAnEmptySlotAndABallCollectsIt()
    {
        World.New();
        // Four bricks fill the first four slots of the top row.
        Launch(12, "SINGLE -2.1 3.9", "SINGLE -1.5 3.9", "SINGLE -0.9 3.9", "SINGLE -0.3 3.9");
        World.Run("hit Ball SINGLE1");
        Assert.False(Exists("RandomGem(Clone)"));
        World.Run("hit Ball SINGLE2", "frames 2");
        GameObject gem = World.Find("RandomGem(Clone)");
        // Breaking one brick brings no gem; after the second break the gem appears on one of the
        // level's slot positions.
        Assert.Contains((Vector2)gem.transform.position, Game.slotPositions);
        World.Run("hit Ball RandomGem(Clone)");
        // Collecting the gem marks it as taken for level 12 and adds one gem.
        Assert.Equal(1, PlayerPrefs.GetInt("ISGEMCOLLECTEDATLEVEL12"));
        Assert.Equal(1, GameConstants.Instance.CurrentGem);
        World.NoErrors();
    }

    [Fact]
    public void TheRandomLifeGivesALife()
    {
        World.New();
        PlayerPrefs.SetInt("CurrentLife", 3);
        Launch(12, "RandomLife 0 1", "SINGLE 2.1 0");
        World.Run("hit Ball RandomLife1");
        // A random life adds one to the 3 lives.
        Assert.Equal(4, GameConstants.Instance.CurrentLife);
        World.NoErrors();
    }

    [Fact]
    public void WithoutALoginTheScoreIsRecordedAndTheStarsKeptOnTheDevice()
    {
        World.New();
        Launch(12, "SINGLE 0 3");
        World.Run("hit Ball SINGLE1");
        Assert.True(World.Logged("Recording User Scores Success Ok!"));
        // Without a sign-in, the score is still recorded, but the stars are saved only on the
        // device, as the log lines show.
        Assert.True(World.Logged("Not Connected User Data is Setting"));
        Assert.True(World.Logged("User score data saved: 3 stars"));
        World.NoErrors();
    }

    // A player signed up on the main menu: the first result is posted, a slower one is not.
    [Fact]
    public void ASignedInPlayersBetterScoreIsPostedAndAWorseOneKept()
    {
        World.New();
        World.Run("scene MainMenu", "frames 2", "call MainMenuSettings.LoginButtonPressed", "call SigninSettings.NewUserButtonPressed", "frames 2");
        // The fields are filled directly instead of typed, with a fresh address because users are
        // kept for the whole run.
        World.Get<InputField>("CreateUserEmail").text = System.Guid.NewGuid().ToString("N") + "@example.com";
        World.Get<InputField>("CreateUserName").text = "Ann Lee";
        World.Get<InputField>("CreateUserPassword").text = World.Get<InputField>("CreateUserConfirmPassword").text = "secret12";
        World.Run("call CreateUserSettings.StartCreateingUserProcess", "frames 2");
        Assert.Equal(LoginType.LOCAL, GameConstants.Instance.currentLoginType);
        World.Run("place SINGLE 0 3", "level 12", "scene Act1", "frames 70", "touch 360 1000", "release", "frames 60", "hit Ball SINGLE1", "frames 2");
        // The first result is posted, and there is no stored better score to report yet.
        Assert.True(World.Logged("WWW Ok!"));
        Assert.False(World.Logged("User current score is better"));
        // The replay needs 70 frames to load and another 70 to pass the starting animation before
        // the ball can be launched again.
        World.Run("frames 240", "call InGameUIManager.ReplayButtonPressed", "frames 70", "frames 70", "touch 360 1000", "release");
        Game.currentLevelEndTime = 50;
        World.Run("hit Ball SINGLE1", "frames 2");
        // A 50-second finish is slower than the posted one, so the log reports that the stored
        // score is better.
        Assert.True(World.Logged("User current score is better"));
        World.NoErrors();
    }
}
