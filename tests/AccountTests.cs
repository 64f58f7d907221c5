/*
 * Exercises account handling through World.Run command scripts: local sign-up and sign-in,
 * Facebook connect, posting a level time to the leaderboards, and the country and next-update date
 * served at start. Every test begins with World.New and ends with World.NoErrors. Users are kept
 * for the whole run, so each test that signs up uses a fresh address from NewEmail. OpenCreateUser
 * must run before CreateUser, because CreateUser types into the create-user panel that
 * OpenCreateUser opens. The GAME_SERVER_* environment variables are set before World.New and
 * cleared in finally, so they do not reach other tests.
 */
using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the game only through World commands and then reads GameConstants, PlayerPrefs,
/// UI objects or the log to check the outcome.
/// </summary>
public class AccountTests
{
    // The server stand-in keeps its users for the whole run: each test signs up its own e-mail.
    static string NewEmail() => "u" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.org";

    /// <summary>
    /// Loads the main menu, waits two frames, then opens sign-in and then new-user. The final frame
    /// lets the create-user panel become active before its fields are typed.
    /// </summary>
    static void OpenCreateUser() =>
        World.Run("scene MainMenu", "frames 2", "call MainMenuSettings.LoginButtonPressed", "call SigninSettings.NewUserButtonPressed", "frames 1");

    /// <summary>
    /// Types all four fields in one script, submits with StartCreateingUserProcess and runs two
    /// frames. Callers then read the outcome from GameConstants or from CreateUserErrorText.
    /// </summary>
    static void CreateUser(string email, string name, string pass, string confirm) =>
        World.Run("type CreateUserEmail " + email, "type CreateUserName " + name, "type CreateUserPassword " + pass,
            "type CreateUserConfirmPassword " + confirm, "call CreateUserSettings.StartCreateingUserProcess", "frames 2");

    // A time posted by GameManager comes back from getUserRank and getConnectedPublicScores to the
    // signed-in user's leaderboard, and from getPublicScores to the leaderboard of a player who is not.
    [Fact]
    public void ServerStandInKeepsScoresAndAnswersTheLeaderboards()
    {
        World.New();
        string email = NewEmail();
        OpenCreateUser();
        CreateUser(email, "Ann", "pw", "pw");
        // The time is set directly instead of played, so PostScore sends 12.5 for level 150 and
        // the leaderboard can be checked for exactly that value.
        GameManager.Instance.currentLevel = 150;
        GameManager.Instance.currentLevelEndTime = 12.5f;
        World.Run("call GameManager.PostScore", "frames 3");
        Assert.True(World.Logged("Recording User Scores Success Ok!"));
        // Opening the CONFIRMLEVELENTRANCE panel fills the LeaderBoardPanel's
        // UserChecker.publicUsers list, and three frames give the answer time to arrive.
        World.Run("scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.ActivatePanel CONFIRMLEVELENTRANCE", "frames 3");
        // Single throws if the address appears zero times or more than once, so this also proves
        // the time was stored only once.
        PublicUser mine = World.Get<UserChecker>("LeaderBoardPanel").publicUsers.Single(u => u.UserID == email);
        Assert.Equal(12.5f, mine.UserScore);
        Assert.True(mine.isPlayer);

        // Logs out through the settings panel and then reopens the entrance panel, so this time
        // the list comes from the path for a player who is not signed in.
        World.Run("call LevelSelectUIManager.ActivatePanel NONE", "frames 1", "call SettingsPanel.SettingsButtonPressed", "frames 1",
            "call GameSettingPanel.LogOutButtonPressed", "call LevelSelectUIManager.ActivatePanel CONFIRMLEVELENTRANCE", "frames 3");
        Assert.Equal("Ann", World.Get<UserChecker>("LeaderBoardPanel").publicUsers.Single(u => u.UserID == email).UserName);
        World.NoErrors();
    }

    [Fact]
    public void NewLocalUserIsCreatedAndItsEmailIsThenTaken()
    {
        World.New();
        string email = NewEmail();
        OpenCreateUser();
        // The address is typed in upper case and the name contains a run of three spaces. The next
        // assertion expects the stored address in its lower-case form and the spaces collapsed to
        // one.
        CreateUser(email.ToUpper(), "Ann   Lee", "pw", "pw");
        GameConstants c = GameConstants.Instance;
        Assert.Equal(("LOCAL", "Ann Lee", email, email), (c.UserLoginType, c.UserName, c.LocalUserEmail, c.UserID));
        Assert.Equal("LOCAL", PlayerPrefs.GetString("UserLoginType"));
        // The create-user panel closes only when creation succeeds. The failing rows of
        // CreationChecksShowTheirError expect it to stay open.
        Assert.False(World.Find("CreateUserPanel").activeSelf);

        // Signs up again with the same address. The rejection must leave the first user's name in
        // GameConstants untouched.
        World.Run("call SigninSettings.NewUserButtonPressed", "frames 1");
        CreateUser(email, "Other", "x", "x");
        Assert.Equal("Email Token Before", World.Get<Text>("CreateUserErrorText").text);
        Assert.Equal("Ann Lee", c.UserName);
        World.NoErrors();
    }

    /// <summary>
    /// Each row breaks a single rule: mismatched or empty passwords, a backslash in the password,
    /// the address or the name, a domain with no dot, or an empty name. In C#, "p\\w" is the three
    /// characters p, backslash, w.
    /// </summary>
    [Theory]
    [InlineData("a@b.org", "Ann", "pw", "px", "Passwords are not the same")]
    [InlineData("a@b.org", "Ann", "p\\w", "p\\w", "Passwords are not the same")]
    [InlineData("a@b.org", "Ann", "", "", "Passwords are not the same")]
    [InlineData("a@b", "Ann", "pw", "pw", "Email is not in correct Format")]
    [InlineData("a\\c@b.org", "Ann", "pw", "pw", "Email is not in correct Format")]
    [InlineData("a@b.org", "", "pw", "pw", "Name is not in correct Format")]
    [InlineData("a@b.org", "An\\n", "pw", "pw", "Name is not in correct Format")]
    public void CreationChecksShowTheirError(string email, string name, string pass, string confirm, string error)
    {
        World.New();
        OpenCreateUser();
        CreateUser(email, name, pass, confirm);
        Assert.Equal(error, World.Get<Text>("CreateUserErrorText").text);
        // A rejected form never signs the user in: the login type stays "NONE" and the panel stays
        // open for correction.
        Assert.Equal("NONE", GameConstants.Instance.UserLoginType);
        Assert.True(World.Find("CreateUserPanel").activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void SignInNeedsTheRightPasswordAndTakesTheNameFromTheServer()
    {
        World.New();
        string email = NewEmail();
        OpenCreateUser();
        CreateUser(email, "Ann", "pw", "pw");
        // Logs out, opens sign-in from the settings panel and types the address in upper case with
        // a wrong password. The later success shows that the address match ignores case.
        World.Run("call SettingsPanel.SettingsButtonPressed", "frames 1", "call GameSettingPanel.LogOutButtonPressed",
            "call GameSettingPanel.LoginButtonPressed", "frames 1", "type SignInEmail " + email.ToUpper(), "type SignInPassword wrong",
            "call SigninSettings.LoginButtonPressed", "frames 2");
        Assert.Equal("Wrong user name or password", World.Get<Text>("SigninErrorText").text);
        Assert.Equal("NONE", GameConstants.Instance.UserLoginType);

        // Clears the cached name before the correct sign-in, so the later "Ann" value can only
        // have come back from the server.
        GameConstants.Instance.UserName = "";
        World.Run("type SignInPassword pw", "call SigninSettings.LoginButtonPressed", "frames 2");
        GameConstants c = GameConstants.Instance;
        Assert.Equal(("LOCAL", "Ann", email, email), (c.UserLoginType, c.UserName, c.LocalUserEmail, c.UserID));
        Assert.False(World.Find("SigninSettingsPanel").activeSelf);
        World.NoErrors();
    }

    // The three buttons that call FBManager.Connect: the sign-in and create-user panels of the main
    // menu and the level map's leaderboard.
    [Theory]
    [InlineData("SigninSettings", "scene MainMenu", "frames 2", "call MainMenuSettings.LoginButtonPressed")]
    [InlineData("CreateUserSettings", "scene MainMenu", "frames 2", "call MainMenuSettings.LoginButtonPressed", "call SigninSettings.NewUserButtonPressed")]
    [InlineData("UserChecker", "scene SelectLevelScene", "frames 2", "call LevelSelectUIManager.ActivatePanel CONFIRMLEVELENTRANCE")]
    public void FacebookSignInSwitchesToTheFacebookUser(string caller, params string[] open)
    {
        // The FacebookStandIn values are set before any scene opens, so Connect reads them. Only
        // the part after the comma of the location is expected to be stored.
        World.New();
        FacebookStandIn.UserId = "1001";
        FacebookStandIn.UserName = "Bo Fox";
        FacebookStandIn.UserLocation = "Paris, France";
        World.Run(open);
        // The gem count is changed after the scene is open. The PlayerPrefs check that follows
        // shows that connecting saved the in-memory value.
        GameConstants.Instance.CurrentGem = 3;
        World.Run("call " + caller + ".ConnectFBButtonPressed", "frames 2");
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentGem"));
        GameConstants c = GameConstants.Instance;
        Assert.Equal(("FACEBOOK", "1001", "Bo Fox", "France"), (c.UserLoginType, c.UserID, c.UserName, c.UserLocation));
        // The logged reply is the tab-separated id, name and picture link that the leaderboard
        // request received.
        Assert.True(World.Logged("WWW Ok!: \n1001\tBo Fox\thttps://graph.facebook.com/1001/picture"));
        World.NoErrors();
    }

    [Fact]
    public void CountryComesFromTheServerStandInWithoutQuotes()
    {
        // Set before World.New so that the start reads it. The assertion expects the value without
        // the quotes in which the server sends it.
        Environment.SetEnvironmentVariable("GAME_SERVER_COUNTRY", "Türkiye");
        try
        {
            World.New();
            World.Run("scene MainMenu", "frames 2");
            Assert.Equal("Türkiye", GameConstants.Instance.UserLocation);
            World.NoErrors();
        }
        finally
        {
            // Cleared even when an assertion fails, so later tests see no country override.
            Environment.SetEnvironmentVariable("GAME_SERVER_COUNTRY", null);
        }
    }

    // The date is midnight UTC, so 10 days on leaves 9 whole days: 0 months, 1 week, 2 days.
    [Theory]
    [InlineData(10, true)]
    [InlineData(-1, false)]
    public void NextUpdateCountsDownToTheServedDate(int days, bool shown)
    {
        // Formatted as ddMMyyyy. The value -1 serves yesterday, a date already past, for which the
        // countdown stays hidden.
        Environment.SetEnvironmentVariable("GAME_SERVER_NEXT_UPDATE", DateTime.UtcNow.Date.AddDays(days).ToString("ddMMyyyy"));
        try
        {
            World.New();
            World.Run("scene SelectLevelScene", "frames 2");
            Assert.Equal(shown, World.Find("SecondText").activeInHierarchy);
            if (shown)
            {
                Assert.Equal(new[] { "Month\n0", "Week\n1", "Day\n2" },
                    new[] { "MonthText", "WeekText", "DayText" }.Select(n => World.Get<TextMesh>(n).text));
                // Only the form of the seconds is checked, because their value depends on the
                // moment the test runs.
                Assert.Matches("^Second\n[0-9]+$", World.Get<TextMesh>("SecondText").text);
            }
            World.NoErrors();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_NEXT_UPDATE", null);
        }
    }

    [Fact]
    public void NextUpdateSoundPlaysOnceWhenTheCameraComesNear()
    {
        World.New();
        // Both days are set to today's local date in yyyyMMdd form, so neither the gift panel nor
        // the rate-us panel opens and covers the map.
        string today = DateTime.Now.ToString("yyyyMMdd");
        // With the last entered level at 179, the map starts near its top, and a short upward drag
        // is enough to bring the camera past y = 175.
        PlayerPrefs.SetInt("LASTLYENTEREDLEVEL", 179);
        PlayerPrefs.SetString("LastGiftDay", today);
        PlayerPrefs.SetString("LastRateUsDay", today);
        World.Run("scene SelectLevelScene", "frames 30");
        AudioSource sound = World.Get<NextUpdateManager>("NextUpdate").nextLevelEffect;
        Assert.Equal(0, sound.PlayCount);
        World.Run("touch 360 640", "drag 360 600", "release", "frames 60");
        Assert.True(Camera.main.transform.position.y > 175);
        World.Run("frames 60");
        // Sixty more frames with the camera still near pass without a second play, which shows the
        // sound plays once and is not repeated.
        Assert.Equal(1, sound.PlayCount);
        World.NoErrors();
    }
}
