// The MainMenu scene.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class Scenes
    {
        [Scene("MainMenu")]
        static void MainMenu()
        {
            Camera();
            GameObject canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            GameObject settings = Obj("SettingsPanel", canvas);
            GameObject gameSettings = Panel("GameSettingsPanel", settings);
            GameObject signin = Panel("SigninSettingsPanel", settings);
            SettingsPanel settingsPanel = Add<SettingsPanel>(settings, s =>
            {
                s.gameSettingsPanel = gameSettings;
                s.signinSettingsPanel = signin;
            });
            Add<GameSettingPanel>(gameSettings, g => g.settingPanel = settingsPanel);
            GameObject createUser = Panel("CreateUserPanel", signin, true);
            Add<SigninSettings>(signin, s =>
            {
                s.settingPanel = settingsPanel;
                s.signUpPanel = createUser;
                s.loginPanel = Panel("LoginPanel", signin, true);
                s.signInEmailText = Add<InputField>(Obj("SignInEmail", s.loginPanel));
                s.signInPassText = Add<InputField>(Obj("SignInPassword", s.loginPanel));
                s.errorText = Add<Text>(Obj("SigninErrorText", signin));
            });
            Add<CreateUserSettings>(createUser, c =>
            {
                c.settingPanel = settingsPanel;
                c.siginInPanel = signin;
                c.createUserEmailText = Add<InputField>(Obj("CreateUserEmail", createUser));
                c.createUserNameText = Add<InputField>(Obj("CreateUserName", createUser));
                c.createUserPassText = Add<InputField>(Obj("CreateUserPassword", createUser));
                c.createUserConfirmPasstext = Add<InputField>(Obj("CreateUserConfirmPassword", createUser));
                c.errorText = Add<Text>(Obj("CreateUserErrorText", createUser));
            });
            GameObject menu = Obj("MainMenuSettings", canvas);
            Add<MainMenuSettings>(menu, m =>
            {
                m.settingsPanel = settingsPanel;
                m.loginButton = Obj("LoginButton", menu);
            });
            GameObject animations = Obj("MainMenuAnimations");
            Add<MainMenuAnimations>(animations, a => a.tree = Obj("Tree", animations));
        }
    }
}
