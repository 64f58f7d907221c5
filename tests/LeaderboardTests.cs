using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The leaderboards (UserChecker, UserInfo rows) and Facebook friends, invites and gifts.
// The server stand-in keeps its scores for the whole run: each test has its own levels and users.
public class LeaderboardTests
{
    static string NewEmail() => "l" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";

    // A new local user signs up on the main menu.
    static void SignUp(string name) =>
        World.Run("scene MainMenu", "frames 2", "call MainMenuSettings.LoginButtonPressed", "call SigninSettings.NewUserButtonPressed",
            "frames 1", "type CreateUserEmail " + NewEmail(), "type CreateUserName " + name,
            "type CreateUserPassword pw", "type CreateUserConfirmPassword pw", "call CreateUserSettings.StartCreateingUserProcess", "frames 2");

    // A new local user signs up, GameManager posts their time of the level, and they log out.
    static void Post(int level, string name, float time)
    {
        SignUp(name);
        GameManager.Instance.currentLevel = level;
        GameManager.Instance.currentLevelEndTime = time;
        World.Run("call GameManager.PostScore", "frames 1", "call SettingsPanel.SettingsButtonPressed", "call GameSettingPanel.LogOutButtonPressed");
    }

    static UserInfo[] Rows(string board) => World.Get<UserChecker>(board).currentUsers.Select(u => u.GetComponent<UserInfo>()).ToArray();
    static string[] Texts(UserInfo[] rows, Func<UserInfo, Text> text) => rows.Select(r => text(r).text).ToArray();

    // Ten users post level 161; the eleventh wins it and the win panel's board shows rank "11.", the top
    // three and the rows from "5." on (getConnectedPublicScores around the rank), "You" on the player's row,
    // and the list slid so the player's row comes first in view.
    [Fact]
    public void AfterAWinThePlayerSeesTheirRankAndTheRowsAroundThem()
    {
        World.New();
        for (int i = 1; i <= 10; i++) Post(161, i == 2 ? "Ann Lee Smith" : "User" + i, i);
        SignUp("Bo");
        World.Run("place SINGLE 0 3", "level 161", "scene Act6", "frames 70", "touch 360 1000", "release", "frames 60");
        GameManager.Instance.currentLevelEndTime = 20;
        World.Run("hit Ball SINGLE1", "frames 400");
        UserInfo[] rows = Rows("LeaderBoard");
        Assert.Equal(new[] { "1.", "2.", "3.", "5.", "6.", "7.", "8.", "9.", "10.", "11." }, Texts(rows, r => r.userDefaultRankText));
        Assert.Equal(new[] { "User1", "Ann S.", "User3", "User5" }, Texts(rows, r => r.userNameText).Take(4));
        Assert.Equal("You", rows[9].userNameText.text);
        Assert.True(rows[9].userInfo.isPlayer);
        Assert.Equal(new[] { "+0.000", "+1.000", "+2.000", "5", "20" }, Texts(rows, r => r.userScoreText).Where((t, i) => i < 4 || i == 9));
        float step = rows[1].transform.localPosition.x - rows[0].transform.localPosition.x;
        Assert.Equal(-9 * step, World.Get<RectTransform>("UsersContentArea").offsetMin.x, 2);
        World.NoErrors();
    }

    // Logged out, the map's board shows every score of the level (getPublicScores), sorted by rank: times
    // lowest first with the top three as gaps to the first, bonus scores highest first as they are.
    [Theory]
    [InlineData(152, new[] { "+0.000", "+2.000", "+4.000", "11" }, new[] { "A", "B", "C", "D" })]
    [InlineData(151, new[] { "11", "9", "7", "5" }, new[] { "D", "C", "B", "A" })]
    public void LoggedOutTheMapShowsThePublicBoardByTheLevelKind(int level, string[] scores, string[] names)
    {
        World.New();
        Post(level, "A", 5);
        Post(level, "C", 9);
        Post(level, "B", 7);
        Post(level, "D", 11);
        PlayerPrefs.SetInt("IsLevel" + (level - 1) + "Completed", 1);
        World.Run("scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.ActivatePanel NONE", "tap Level" + level, "frames 30");
        UserInfo[] rows = Rows("LeaderBoardPanel");
        Assert.Equal(names, Texts(rows, r => r.userNameText));
        Assert.Equal(scores, Texts(rows, r => r.userScoreText));
        Assert.Equal(new[] { "1.", "2.", "3.", "4." }, Texts(rows, r => r.userDefaultRankText));
        Assert.True(World.Find("FacebookButton").activeSelf);
        Assert.False(World.Find("CustomLeaderBoardButtons").activeSelf);
        World.NoErrors();
    }

    // A Facebook player's friends button lists the friends the server knows a time of, best first with their
    // rank in the level, and the player as "You"; the Facebook pictures cannot be loaded, so the rows show
    // the guest image. The public button goes back to every player's times.
    [Fact]
    public void TheFriendsButtonListsTheFacebookFriendsAndThePublicButtonGoesBack()
    {
        World.New();
        World.Run("scene MainMenu");
        foreach (var (id, name, time) in new[] { ("7004", "Ed Nye", 10f), ("7002", "Cy Dee Moss", 40f), ("7003", "Di Ek", 20f), ("7001", "Bo Fox", 30f) })
        {
            FacebookStandIn.UserId = id;
            FacebookStandIn.UserName = name;
            World.Run("call FBManager.DisconnectFB", "call FBManager.Connect", "frames 1");
            GameManager.Instance.currentLevel = 162;
            GameManager.Instance.currentLevelEndTime = time;
            World.Run("call GameManager.PostScore", "frames 2");
        }
        FacebookStandIn.Friends.Add(new FacebookStandIn.Friend("7002", "Cy Dee Moss"));
        FacebookStandIn.Friends.Add(new FacebookStandIn.Friend("7003", "Di Ek"));
        FacebookStandIn.Friends.Add(new FacebookStandIn.Friend("7009", "Not Playing"));
        World.Run("scene SelectLevelScene", "frames 2", "level 162", "call LevelSelectUIManager.ActivatePanel CONFIRMLEVELENTRANCE", "frames 30");
        Assert.True(World.Find("FacebookFriendsButton").activeSelf);
        Assert.Equal(new[] { "Ed N.", "Di E.", "You", "Cy M." }, Texts(Rows("LeaderBoardPanel"), r => r.userNameText));

        World.Run("call UserChecker.GetFacebookFriendScores", "frames 30");
        UserInfo[] rows = Rows("LeaderBoardPanel");
        Assert.Equal(new[] { "Di E.", "You", "Cy M." }, Texts(rows, r => r.userNameText));
        Assert.Equal(new[] { "2.", "3.", "4." }, Texts(rows, r => r.userDefaultRankText));
        Assert.Equal(new[] { "+0.000", "+10.000", "+20.000" }, Texts(rows, r => r.userScoreText));
        Assert.All(rows, r => Assert.Same(r.guestImage ?? throw new Exception("no guest image"), r.thisImage.sprite));
        Assert.False(World.Find("FacebookFriendsButton").activeSelf);
        Assert.True(World.Find("PublicUsersButton").activeSelf);

        World.Run("call UserChecker.BeginCheckingScores", "frames 30");
        Assert.Equal(new[] { "Ed N.", "Di E.", "You", "Cy M." }, Texts(Rows("LeaderBoardPanel"), r => r.userNameText));
        Assert.True(World.Find("FacebookFriendsButton").activeSelf);
        World.NoErrors();
    }

    // Invites and gifts go out as app requests; the player's received gifts are granted once and deleted.
    [Fact]
    public void InvitesAndGiftsAreSentAndReceivedGiftsAreGrantedOnce()
    {
        World.New();
        FacebookStandIn.UserId = "7101";
        FacebookStandIn.UserName = "Bo Fox";
        foreach (string gift in new[] { "gem", "FireBall", "fireammo", "slowdown", "gem" })
            FacebookStandIn.AppRequests.Add(new FacebookStandIn.AppRequest { Id = "r" + FacebookStandIn.AppRequests.Count, FromId = "7102", Data = gift });
        World.Run("scene MainMenu", "call FBManager.Connect", "scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.ActivatePanel NONE");
        GameConstants c = GameConstants.Instance;
        var before = (c.CurrentGem, c.FireBallInventory, c.FireAmmoInventory, c.SlowDownInventory);

        World.Run("call LevelSelectUIManager.AppInvite", "call LevelSelectUIManager.GiveGift");
        Assert.Equal(new (string, string)[] { (null, "Curve, curveee more curveeee!"), ("gem", "Take this gift!") },
            FacebookStandIn.SentRequests.Select(r => (r.Data, r.Message)));

        World.Run("call LevelSelectUIManager.GetAppRequestsDatas", "frames 1", "call LevelSelectUIManager.GetAppRequestsDatas", "frames 1");
        Assert.Equal((before.CurrentGem + 2, before.FireBallInventory + 1, before.FireAmmoInventory + 1, before.SlowDownInventory + 1),
            (c.CurrentGem, c.FireBallInventory, c.FireAmmoInventory, c.SlowDownInventory));
        Assert.Empty(FacebookStandIn.AppRequests);
        World.NoErrors();
    }
}
