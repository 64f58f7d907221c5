/*
 * Handles the sign-in panel: switching between the sign-up and log-in tabs, starting a Facebook
 * login, and an email login against the game server. Login lowercases the email, hashes it with
 * GameConstants.secretKey and posts it with the password to checkUserExistsURL. The reply is
 * tab-separated: a first field of 0 means no match; otherwise the second field is the user name.
 * On success it stores a LOCAL login in GameConstants and hides the panel, and Update also hides
 * it once a Facebook login is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SigninSettings : MonoBehaviour {

    public SettingsPanel settingPanel;

    public GameObject signUpPanel;

    public GameObject loginPanel;

    public Button signUpTabButton;

    public Button logInTabButton;

    public Text errorText;

    public InputField signInEmailText;

    public InputField signInPassText;

    public bool isSigninPanelDeactivatedAfterLogin;

    private string hash;

    private WWWForm wwwForm;

    private WWW hs_post;

    private string[] results;

    // Use this for initialization
    private void Start () {
    }

    /// <summary>
    /// Every time the panel is shown the fields and message start empty.
    /// </summary>
    private void OnEnable() {
        signInEmailText.text = string.Empty;
        signInPassText.text = string.Empty;
        errorText.text = string.Empty;
    }

    // Update is called once per frame
    private void Update () {    
        // The panel closes on its own once the Facebook login has gone through.
        if (FBManager.Instance.IsFBLoggedIn() && GameConstants.Instance.currentLoginType == LoginType.FACEBOOK) {
            gameObject.SetActive(false);
        }
    }

    public void ConnectFBButtonPressed() {
        FBManager.Instance.Connect();
    }

    public void NewUserButtonPressed() {
        signUpPanel.SetActive(true);
        loginPanel.SetActive(false);

        // The tab button of the visible panel is disabled, so only the other tab can be clicked.
        signUpTabButton.interactable = false;
        logInTabButton.interactable = true;
    }

    public void SignInButtonPressed() {
        signUpTabButton.interactable = true;
        logInTabButton.interactable = false;

        signUpPanel.SetActive(false);
        loginPanel.SetActive(true);
    }

    public void LoginButtonPressed() {
        StartCoroutine(Login());
    }

    public void DeactivataPanel() {
        settingPanel.ActivateSettingsPanel(SettingPanels.None);
    }

    IEnumerator Login() {

        // Use this to login

        signInEmailText.text = signInEmailText.text.ToLower();

        // The hash covers only the lowercased email plus the key, not the password.
        hash = GameConstants.Instance.Md5Sum(signInEmailText.text + GameConstants.Instance.secretKey);

        wwwForm = new WWWForm();
        wwwForm.AddField("email", signInEmailText.text);
        wwwForm.AddField("userRealName", "default");
        wwwForm.AddField("userPassword", signInPassText.text);
        wwwForm.AddField("isNewUser", 0);
        wwwForm.AddField("hash", hash);

        hs_post = new WWW(GameConstants.Instance.checkUserExistsURL, wwwForm);
        yield return hs_post; // Wait until the download is done
        if (hs_post.error == null) {
            // A reply of "1\tPlayer" splits into ["1", "Player"], giving user name "Player".
            results = hs_post.text.Split('\t');
            if (int.Parse(results[0]) == 0) { // there is no user with this email.
                errorText.text = "Wrong user name or password";
            } else {

                // As in FBManager, the save coroutine starts before the login fields below are
                // replaced.
                StartCoroutine(GameConstants.Instance.SetUserData(false));

                GameConstants.Instance.UserLoginType = LoginType.LOCAL.ToString();
                GameConstants.Instance.UserName = results[1];
                GameConstants.Instance.LocalUserEmail = signInEmailText.text;
                // Local users are identified by their email, which is also stored as
                // LocalUserEmail.
                GameConstants.Instance.UserID = signInEmailText.text;

                GameConstants.Instance.Init(true);

                // turn the loginpanel off
                gameObject.SetActive(false);
                // The panel is already inactive when this text is set, and OnEnable clears it the
                // next time the panel is shown.
                errorText.text = "Sign in successfully";
            }
        } else {
            Debug.Log("There was an error On Login: " + hs_post.error);
            errorText.text = hs_post.error;
        }
    }
}
