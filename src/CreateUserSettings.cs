/*
 * Runs the create-account panel. Its buttons either switch panels or start the CreateUser
 * coroutine, which cleans up the email and then checks the password, the email and the name, in
 * that order. If all three pass, it posts a form to GameConstants.Instance.checkUserExistsURL. If
 * the first tab-separated field of the reply is 0, the new local user is stored in GameConstants
 * and the panel is hidden; any other outcome is reported in errorText. VerifyName rewrites the
 * name field in place, so the name that is sent is the cleaned version.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateUserSettings : MonoBehaviour
{
    // Start is called before the first frame update
    public SettingsPanel settingPanel;
    public GameObject siginInPanel;
    public InputField createUserEmailText, createUserNameText, createUserPassText, createUserConfirmPasstext;
    /// <summary>
    /// parsedName and clearedRecord are scratch buffers for VerifyName. clearedRecord is cleared
    /// before each use and again on both return paths, so words never carry over between calls.
    /// </summary>
    string[] parsedName;
    List<string> clearedRecord = new List<string>();
    public Text errorText;
    string hash;
    WWWForm wwwForm;
    WWW hs_post;
    string[] results;
    void Start()
    {
    }
    /// <summary>
    /// Runs every time the panel is shown, including after a panel switch or a successful creation
    /// deactivated it, so old input and messages never reappear.
    /// </summary>
    private void OnEnable()
    {
        createUserEmailText.text = string.Empty;
        createUserNameText.text = string.Empty;
        createUserPassText.text = string.Empty;
        createUserConfirmPasstext.text = string.Empty;
        errorText.text = string.Empty;
    }
    // Update is called once per frame
    void Update()
    {
    }
    public void DeactivataPanel()
    {
        settingPanel.ActivateSettingsPanel(SettingPanels.None);
    }
    public void ExistingUserButtonPressed()
    {
        siginInPanel.SetActive(true);
        this.gameObject.SetActive(false);
    }
    public void StartCreateingUserProcess()
    {
        StartCoroutine(CreateUser());
    }
    public void ConnectFBButtonPressed()
    {
        FBManager.Instance.Connect();
    }

    /// <summary>
    /// The checks run in a fixed order. The first one that fails sets its message and the coroutine
    /// ends without sending any request.
    /// </summary>
    IEnumerator CreateUser()
    {
        createUserEmailText.text = createUserEmailText.text.ToLower();
        createUserEmailText.text = createUserEmailText.text.Replace(" ", string.Empty);
        if (VerifyPassword())
        {
            if (VerifyEmailAddress(createUserEmailText.text))
            {
                if (VerifyName(createUserNameText.text))
                {
                    // The hash is the Md5Sum of the cleaned email joined with
                    // GameConstants.Instance.secretKey, and it is posted with the other fields.
                    hash = GameConstants.Instance.Md5Sum(createUserEmailText.text + GameConstants.Instance.secretKey);
                    wwwForm = new WWWForm();
                    wwwForm.AddField("email", createUserEmailText.text);
                    wwwForm.AddField("userRealName", createUserNameText.text);
                    wwwForm.AddField("userPassword", createUserPassText.text);
                    wwwForm.AddField("isNewUser", 1);
                    wwwForm.AddField("userType", LoginType.LOCAL.ToString());
                    wwwForm.AddField("hash", hash);
                    hs_post = new WWW(GameConstants.Instance.checkUserExistsURL, wwwForm);
                    // Suspends the coroutine until the WWW request completes.
                    yield return hs_post;
                    if (hs_post.error == null)
                    {
                        Debug.Log(hs_post.text);
                        // Only the first tab-separated field of the reply is used. If that field
                        // is not numeric, int.Parse throws, which ends the coroutine without
                        // setting any message.
                        results = hs_post.text.Split('\t');
                        Debug.Log(int.Parse(results[0]));
                        if (int.Parse(results[0]) == 0)
                        {
                            // On success this starts SetUserData(false) and records the LOCAL
                            // login type, the cleaned name and the email. The email is also used
                            // as UserID. It then calls Init(true) and hides the panel.
                            StartCoroutine(GameConstants.Instance.SetUserData(false));
                            GameConstants.Instance.UserLoginType = LoginType.LOCAL.ToString();
                            GameConstants.Instance.UserName = createUserNameText.text;
                            GameConstants.Instance.LocalUserEmail = createUserEmailText.text;
                            GameConstants.Instance.UserID = createUserEmailText.text;
                            GameConstants.Instance.Init(true);
                            this.gameObject.SetActive(false);
                            errorText.text = "User Created Successfuly";
                        }
                        else
                        {
                            errorText.text = "Email Token Before";
                        }
                    }
                    else
                    {
                        Debug.Log("There was an error Creating The User: " + hs_post.error);
                        errorText.text = hs_post.error;
                    }
                }
                else
                {
                    errorText.text = "Name is not in correct Format";
                }
            }
            else
            {
                errorText.text = "Email is not in correct Format";
            }
        }
        else
        {
            errorText.text = "Passwords are not the same";
        }
    }

    public bool VerifyEmailAddress(string emailAdress)
    {
        if (emailAdress.Contains("\\"))
        {
            Debug.Log("Contains \\");
            return false;
        }
        string[] parsedEmail = emailAdress.Split('@');

        if (parsedEmail.Length == 2)
        {
            string[] parsedDomainName = parsedEmail[1].Split('.');

            if (parsedDomainName.Length >= 2)
            {
                if (parsedDomainName[parsedDomainName.Length - 1].Length == 0)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Rejects any name with a backslash. Otherwise it splits the name on spaces, drops the empty
    /// pieces and rebuilds createUserNameText with single spaces, so "  Ann   Lee " becomes "Ann
    /// Lee". Input that is empty or only spaces clears the field and returns false.
    /// </summary>
    public bool VerifyName(string UserName)
    {
        if (UserName.Contains("\\"))
        {
            Debug.Log("Contains \\");
            return false;
        }
        clearedRecord.Clear();
        parsedName = UserName.Split(' ');
        foreach (string s in parsedName)
        {
            if (!string.IsNullOrEmpty(s))
            {
                clearedRecord.Add(s);
            }
        }
        createUserNameText.text = string.Empty;
        if (clearedRecord.Count > 0)
        {
            for (int i = 0; i < clearedRecord.Count; i++)
            {
                if (i < clearedRecord.Count - 1)
                {
                    createUserNameText.text += (clearedRecord[i] + " ");
                }
                else
                {
                    createUserNameText.text += (clearedRecord[i]);
                }
            }
            clearedRecord.Clear();
            return true;
        }
        else
        {
            createUserNameText.text = string.Empty;
            clearedRecord.Clear();
            Debug.Log("Wrong User Name");
            return false;
        }
    }
    /// <summary>
    /// Passes only when the password has no backslash, is not empty, and exactly equals the confirm
    /// field. Equals here is an ordinal, case-sensitive comparison.
    /// </summary>
    public bool VerifyPassword()
    {
        if (createUserPassText.text.Contains("\\"))
        {
            Debug.Log("Contains \\");
            return false;
        }
        if (createUserPassText.text.Length > 0 && createUserPassText.text.Equals(createUserConfirmPasstext.text))
        {
            return true;
        }
        return false;
    }
}
