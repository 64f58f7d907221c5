/*
 * Drives the main menu scene through World commands and checks what its scripts leave behind: the
 * camera and clouds after start, the Play transition into the preloaded level map, the login
 * button, quitting on Escape, the settings, sign-in, mute, rate and home actions, logout, sound
 * routing and localization. Each test starts with World.New. Any PlayerPrefs a test needs are
 * written before the scene command, because the scene's start-up scripts read them then. Each test
 * ends with World.NoErrors, so an error logged along the way also fails it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartLoadsMainMenuAndItsScriptsRun()
    {
        World.New();
        // Seventy frames let the start-up scripts settle. By then the clouds must be hidden and
        // the top-left cloud pushed off to the left.
        World.Run("scene MainMenu", "frames 70");
        Camera back = World.Get<Camera>("BackCam");
        // BackCam must sit behind the other cameras at depth -2 and render nothing, which is a
        // culling mask of 0.
        Assert.Equal(-2, back.depth);
        Assert.Equal(0, back.cullingMask);
        Assert.False(CloudTransaction.Instance.isCloudsVisible);
        // Worked example: with CloudTransaction at x = 3, the cloud's local x must be below -9.
        Assert.True(World.Find("LeftTopCloud").transform.localPosition.x < -CloudTransaction.Instance.transform.position.x - 6);
        World.NoErrors();
    }

    [Fact]
    public void PlayClosesTheCloudsAndOpensThePreloadedLevelMap()
    {
        World.New();
        World.Run("scene MainMenu", "frames 5");
        // The level map is loaded in the background while the menu is shown. allowSceneActivation
        // stays false, which holds the map back until Play is pressed.
        AsyncOperation preload = World.Get<MainMenuSettings>("MainMenuSettings").asyncLevelSelect;
        Assert.False(preload.allowSceneActivation);
        // Thirty frames after Play the clouds have closed, but the menu is still the active scene.
        // Forty more frames let the held scene activate, so the switch comes only after the clouds
        // are shown.
        World.Run("call MainMenuSettings.PlayButtonPressed", "frames 30");
        Assert.True(CloudTransaction.Instance.isCloudsVisible);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        World.Run("frames 40");
        Assert.Equal("SelectLevelScene", SceneManager.GetActiveScene().name);
        World.NoErrors();
    }

    [Theory]
    [InlineData("FACEBOOK", false)]
    [InlineData("LOCAL", false)]
    [InlineData("NONE", true)]
    public void LoginButtonShowsOnlyWithoutASignedInUser(string loginType, bool shown)
    {
        World.New();
        // UserLoginType is written before the scene starts so the menu reads it on load. Only
        // NONE, meaning no signed-in user, leaves the button active.
        PlayerPrefs.SetString("UserLoginType", loginType);
        World.Run("scene MainMenu", "frames 2");
        Assert.Equal(shown, World.Find("LoginButton").activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void EscapeSavesTheUserSchedulesTheLivesNotificationAndQuits()
    {
        World.New();
        World.Run("scene MainMenu", "frames 2");
        // Two lives is below the full count, so quitting has a lives-full notification to
        // schedule, and the log line checks that it was scheduled.
        GameConstants.Instance.CurrentLife = 2;
        World.Run("key Escape");
        Assert.True(Engine.QuitRequested);
        Assert.Equal("NONE", PlayerPrefs.GetString("UserLoginType", null));
        Assert.True(World.Logged("Lives full notification at"));
        World.NoErrors();
    }

    [Fact]
    public void SettingsPanelOpensAndClosesTheGameSettingsAndSignInPanels()
    {
        World.New();
        // The first settings press opens only the game settings panel, with the sign-in panel
        // still hidden.
        World.Run("scene MainMenu", "frames 2", "call SettingsPanel.SettingsButtonPressed", "frames 20");
        GameObject game = World.Find("GameSettingsPanel"), signin = World.Find("SigninSettingsPanel");
        Assert.True(game.activeSelf);
        Assert.False(signin.activeSelf);
        // The login call swaps the game settings panel for the sign-in panel and opens its login
        // sub-panel, not account creation.
        World.Run("call MainMenuSettings.LoginButtonPressed", "frames 20");
        Assert.False(game.activeSelf);
        Assert.True(signin.activeSelf);
        Assert.True(World.Find("LoginPanel").activeSelf);
        Assert.False(World.Find("CreateUserPanel").activeSelf);
        // DeactivataPanel is called by its name as spelled, and it hides the sign-in panel again.
        World.Run("call SigninSettings.DeactivataPanel");
        Assert.False(signin.activeSelf);
        // Two presses toggle the settings open and shut, which must leave the game settings panel
        // hidden.
        World.Run("call SettingsPanel.SettingsButtonPressed", "call SettingsPanel.SettingsButtonPressed");
        Assert.False(game.activeSelf);
        World.NoErrors();
    }

    // The toggles are kept in PlayerPrefs and SoundManager.Awake applies them at the next start.
    [Fact]
    public void MuteTogglesAreKeptAndAppliedAtTheNextStart()
    {
        World.New();
        World.Run("scene MainMenu", "frames 2", "call SettingsPanel.SettingsButtonPressed", "frames 2",
            "call GameSettingPanel.MuteSoundButtonPressed", "call GameSettingPanel.MuteMusicButtonPressed");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundMuteCondition"));
        Assert.Equal(1, PlayerPrefs.GetInt("MusicMuteCondition"));
        // After muting, the sound checkbox shows the unselected sprite, so a muted sound is
        // displayed as unchecked.
        Assert.Equal("GameSettingPanel.checkBoxUnSelected", World.Get<GameSettingPanel>("GameSettingsPanel").soundConditionImage.sprite.name);

        // World.Restart starts again with the PlayerPrefs saved so far, so the second start reads
        // the mute flags written above.
        World.Restart();
        World.Run("scene MainMenu", "frames 2", "call SoundManager.PlaySound BUTTONCLICK");
        Assert.True(SoundManager.Instance.menuBgMusic.mute);
        Assert.True(SoundManager.Instance.buttonClick.mute);
        // A muted button click must not call Play at all, so PlayCount stays 0 rather than playing
        // silently.
        Assert.Equal(0, SoundManager.Instance.buttonClick.PlayCount);
        // A second music toggle unmutes the source and writes 0 back, so each toggle flips both
        // the live state and the saved flag.
        World.Run("call SettingsPanel.SettingsButtonPressed", "frames 2", "call GameSettingPanel.MuteMusicButtonPressed");
        Assert.False(SoundManager.Instance.menuBgMusic.mute);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicMuteCondition"));
        World.NoErrors();
    }

    [Fact]
    public void RateAndLikeOpenTheirAddressesAndRateIsKept()
    {
        World.New();
        World.Run("scene MainMenu", "frames 2", "call SettingsPanel.SettingsButtonPressed", "frames 2",
            "call GameSettingPanel.RateUsButtonPressed", "call GameSettingPanel.LikeUsButtonPressed");
        // ISRATED is set to 1 when rate is pressed.
        Assert.Equal(1, PlayerPrefs.GetInt("ISRATED"));
        // The last two opened addresses must be the store page and then the social page, in the
        // order they were pressed.
        Assert.Equal(new[] { "market://details?id=YOUR_APP_ID", "https://www.facebook.com/examplestudio/" }, Application.OpenedURLs.ToArray()[^2..]);
        // After the settings are closed and opened again, the rate button is hidden because the
        // player has already rated.
        World.Run("call SettingsPanel.SettingsButtonPressed", "call SettingsPanel.SettingsButtonPressed", "frames 2");
        Assert.False(World.Find("RateUsButton").activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void HomeClosesTheCloudsAndLoadsTheMainMenuAgain()
    {
        World.New();
        World.Run("scene MainMenu", "frames 2", "call SettingsPanel.SettingsButtonPressed", "frames 2");
        MainMenuSettings before = World.Get<MainMenuSettings>("MainMenuSettings");
        // Home runs the cloud transition and reloads MainMenu. Afterwards a new MainMenuSettings
        // instance exists, and the settings panel starts hidden.
        World.Run("call GameSettingPanel.HomeButtonPressed", "frames 70");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.NotSame(before, World.Get<MainMenuSettings>("MainMenuSettings"));
        Assert.False(World.Find("GameSettingsPanel").activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void LogoutSavesTheUserAndSwitchesToNoUser()
    {
        World.New();
        // A signed-in LOCAL user is written before start so the settings panel shows the saved
        // user name.
        PlayerPrefs.SetString("UserLoginType", "LOCAL");
        PlayerPrefs.SetString("UserID", "ann@example.org");
        PlayerPrefs.SetString("UserName", "Ann");
        World.Run("scene MainMenu", "frames 2", "call SettingsPanel.SettingsButtonPressed", "frames 2");
        Assert.Equal("Ann", World.Get<Text>("UserNameText").text);
        GameConstants.Instance.CurrentGem = 7;
        World.Run("call GameSettingPanel.LogOutButtonPressed", "frames 1");
        // Per-user values are saved under the key name followed by the user ID. The gem count 7 is
        // stored under CurrentGem plus the ID before the player becomes no user, with 0 gems and
        // an empty ID.
        Assert.Equal(7, PlayerPrefs.GetInt("CurrentGemann@example.org"));
        Assert.Equal("NONE", GameConstants.Instance.UserLoginType);
        Assert.Equal("", GameConstants.Instance.UserID);
        Assert.Equal("NONE", PlayerPrefs.GetString("UserLoginType"));
        Assert.Equal(0, GameConstants.Instance.CurrentGem);
        Assert.False(World.Find("UserInfoPanel").activeSelf);
        Assert.True(World.Find("LoginButton").activeSelf);
        World.NoErrors();
    }

    // Each of the four enums reaches its own source; the effects that loop can be stopped.
    [Theory]
    [InlineData("BALLCOLLIDEWITHSTICK", "ballCollideWithStickSound", false)]
    [InlineData("BRICK", "brickSounds[0]", false)]
    [InlineData("FIREBALL", "fireBallEffect", true)]
    [InlineData("PORTALIN", "portalInEffect", false)]
    [InlineData("GIFTGAINED", "giftGainedSound", false)]
    [InlineData("INGAMEBGMUSIC", "ingameBgMusic", true)]
    public void SoundsReachTheirSources(string sound, string source, bool stoppable)
    {
        World.New();
        World.Run("scene MainMenu", "frames 2", "call SoundManager.PlaySound " + sound);
        // The source is looked up by its field name on SoundManager. For BRICK the first entry of
        // brickSounds is checked.
        AudioSource audio = World.Get<AudioSource>("SoundManager." + source);
        Assert.True(audio.isPlaying);
        // A PlayCount of 1 shows that one PlaySound call plays its source exactly once.
        Assert.Equal(1, audio.PlayCount);
        if (stoppable)
        {
            // StopSound is tried only for the fire-ball effect and the in-game music, the cases
            // the data marks as stoppable.
            World.Run("call SoundManager.StopSound " + sound);
            Assert.False(audio.isPlaying);
        }
        World.NoErrors();
    }

    [Fact]
    public void MutedEffectsDoNotPlayButMusicDoes()
    {
        World.New();
        // SoundMuteCondition set to 1 before start mutes the effects, so button click, brick and
        // shield never play. The menu music still plays because this flag does not silence music.
        PlayerPrefs.SetInt("SoundMuteCondition", 1);
        World.Run("scene MainMenu", "frames 2", "call SoundManager.PlaySound BUTTONCLICK", "call SoundManager.PlaySound BRICK",
            "call SoundManager.PlaySound SHIELD", "call SoundManager.PlaySound MENUBGMUSIC");
        SoundManager s = SoundManager.Instance;
        Assert.True(s.buttonClick.mute);
        Assert.Equal(0, s.buttonClick.PlayCount + s.brickSounds[0].PlayCount + s.shieldEffect.PlayCount);
        Assert.True(s.menuBgMusic.isPlaying);
        World.NoErrors();
    }

    // The file follows Application.systemLanguage, other languages fall back to ENG; a Text or TextMesh
    // with LocalizedTextSetter is translated at Start, an unknown key stays as written.
    [Theory]
    [InlineData("English", "You", "Level")]
    [InlineData("German", "Du", "Level")]
    [InlineData("Spanish", "Tú", "Nivel")]
    [InlineData("French", "Vous", "Niveau")]
    [InlineData("Turkish", "Sen", "Seviye")]
    [InlineData("Russian", "Вы", "Уровень")]
    [InlineData("Italian", "You", "Level")]
    public void LanguageFollowsTheSystemLanguage(string language, string you, string level)
    {
        // The system language comes from the SYSTEM_LANGUAGE environment variable. It is cleared
        // in finally so later tests see no override.
        Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", language);
        try
        {
            World.New();
            // A LOCAL login is saved so that the settings show the signed-in user's info, whose
            // label is checked below.
            PlayerPrefs.SetString("UserLoginType", "LOCAL");
            World.Run("scene MainMenu", "frames 2");
            // The sign is created after the scene has started, so its LocalizedTextSetter
            // translates it at its own Start during the following frames.
            var sign = new GameObject("Sign");
            sign.AddComponent<TextMesh>().text = "Level";
            sign.AddComponent<LocalizedTextSetter>();
            World.Run("call SettingsPanel.SettingsButtonPressed", "frames 2");
            Assert.Equal(you, World.Get<Text>("UserInfoLabel").text);
            Assert.Equal(level, sign.GetComponent<TextMesh>().text);
            Assert.Equal("Unknown key", LanguageLocalization.Instance.ConvertText("Unknown key"));
            // Only Italian, which falls back to ENG, must log the default-language message.
            Assert.Equal(language == "Italian", World.Logged("System Language Default"));
            World.NoErrors();
        }
        finally
        {
            Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null);
        }
    }
}
