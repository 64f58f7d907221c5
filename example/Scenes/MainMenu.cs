// The MainMenu scene.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>
        /// Build finds this method by the attribute's name. It takes no parameter, so Build invokes
        /// it with none.
        /// </summary>
        [Scene("MainMenu")]
        static void MainMenu()
        {
            // The default camera size is 8, unlike the map's 5.
            Camera();
            GameObject canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            // The menu has no LevelSelectUIManager, and Fill sets only engine-typed fields, so the
            // panel's reference stays null in this scene.
            SettingsPanel settingsPanel = Settings(canvas, null);
            GameObject menu = Obj("MainMenuSettings", canvas);
            // The init runs right after AddComponent, so these references are set before Build's
            // Fill pass, which skips fields that already hold a value.
            Add<MainMenuSettings>(menu, m =>
            {
                m.settingsPanel = settingsPanel;
                m.loginButton = Obj("LoginButton", menu);
            });
            GameObject animations = Obj("MainMenuAnimations");
            Add<MainMenuAnimations>(animations, a => a.tree = Obj("Tree", animations));
            // The player's country, asked once each time the game's first scene starts.
            Add<GeoCountry>(Obj("GeoCountry"));
        }

        // The settings: the game-settings and sign-in panels (with account creation), as the menu and the map hold them.
        static SettingsPanel Settings(GameObject canvas, LevelSelectUIManager uiManager)
        {
            // The settings object itself stays active; only the panels under it start inactive.
            GameObject settings = Obj("SettingsPanel", canvas);
            // Panel creates each object inactive, with a Content child at index 0.
            GameObject gameSettings = Panel("GameSettingsPanel", settings);
            GameObject signin = Panel("SigninSettingsPanel", settings);
            SettingsPanel settingsPanel = Add<SettingsPanel>(settings, s =>
            {
                s.levelSelectUIManager = uiManager;
                s.gameSettingsPanel = gameSettings;
                s.signinSettingsPanel = signin;
            });
            Add<GameSettingPanel>(gameSettings, g =>
            {
                // GetChild(0) is the Content child that Panel made, so the UI sits in the part
                // that panels animate.
                GameObject content = gameSettings.transform.GetChild(0).gameObject;
                g.settingPanel = settingsPanel;
                g.userInfoPanel = Obj("UserInfoPanel", content);
                g.userName = Add<Text>(Obj("UserNameText", g.userInfoPanel));
                GameObject label = Obj("UserInfoLabel", g.userInfoPanel);
                // The label's text is "You", with a LocalizedTextSetter on the same object.
                Add<Text>(label, t => t.text = "You");
                Add<LocalizedTextSetter>(label);
                g.loginButton = Obj("SettingsLoginButton", content);
                g.rateUsButton = Obj("RateUsButton", content);
            });
            GameObject signinContent = signin.transform.GetChild(0).gameObject;
            // Both sub-panels are created active inside the sign-in content, and they still stay
            // hidden while SigninSettingsPanel is inactive.
            GameObject createUser = Panel("CreateUserPanel", signinContent, true);
            GameObject login = Panel("LoginPanel", signinContent, true);
            Add<SigninSettings>(signin, s =>
            {
                s.settingPanel = settingsPanel;
                s.signUpPanel = createUser;
                s.loginPanel = login;
                s.signInEmailText = Add<InputField>(Obj("SignInEmail", login));
                s.signInPassText = Add<InputField>(Obj("SignInPassword", login));
                // The error text sits beside the two sub-panels rather than inside either one, so
                // it shows whichever of them is open.
                s.errorText = Add<Text>(Obj("SigninErrorText", signinContent));
            });
            Add<CreateUserSettings>(createUser, c =>
            {
                c.settingPanel = settingsPanel;
                c.siginInPanel = login;
                c.createUserEmailText = Add<InputField>(Obj("CreateUserEmail", createUser));
                c.createUserNameText = Add<InputField>(Obj("CreateUserName", createUser));
                c.createUserPassText = Add<InputField>(Obj("CreateUserPassword", createUser));
                c.createUserConfirmPasstext = Add<InputField>(Obj("CreateUserConfirmPassword", createUser));
                // The create-user form keeps its own error text inside its panel.
                c.errorText = Add<Text>(Obj("CreateUserErrorText", createUser));
            });
            return settingsPanel;
        }
    }
}
