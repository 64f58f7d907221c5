/*
 * Shows one leaderboard entry. Start shortens the user's name, picks either the score or a signed
 * time-gap text, and slides the entry in from two screen widths to the right, ending with a punch
 * animation. Every frame, the entry is scaled down and lowered the farther it is from the screen's
 * horizontal centre. The profile picture is downloaded from UserPicURL, which GetUserData can
 * first fetch from the Facebook Graph API.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using SimpleJSON;

/// <summary>
/// Any value other than DEFAULT makes Start show the time gap to the previous user instead of the
/// score in normal levels.
/// </summary>
public enum UserRanking
{
    DEFAULT = 0,
    FIRST = 1,
    SECOND = 2,
    THIRD = 3
}

public class UserInfo : MonoBehaviour
{
    public UserRanking uRanking = UserRanking.DEFAULT;
    public Sprite guestImage;
    public Image profileBackground;
    public Sprite playerProfileBg;
    public PublicUser userInfo;
    public Button thisButton;
    public Image thisImage;
    public Text userNameText;
    public Text userScoreText;
    public Text userDefaultRankText;
    /// <summary>
    /// Shown signed with three decimals: 1.2 becomes "+1.200", -0.5 becomes "-0.500", and 0 gets a
    /// plus sign.
    /// </summary>
    public float extraTimeFromPrevUser;
    public GameObject rankEffect;

    private LevelSelectUIManager levelSelectUIManager;

    private float screenHeight;
    private float screenWidth;
    private float scaleTreshold;
    private bool isConfigured = false;
    /// <summary>
    /// Y position recorded in Start and used as the baseline for the scale-dependent lowering in
    /// Update.
    /// </summary>
    private float startingYPos;
    

    // Animation variables
    private bool isAnimationStarted;
    /// <summary>
    /// Off-screen local position where the slide-in starts.
    /// </summary>
    private Vector3 profileStartingPos;
    /// <summary>
    /// Lerp factor that rises by 2 per second, so the slide takes 0.5 s.
    /// </summary>
    private float animTimer;

    private JSONNode facebookGraphResult;

    void Start()
    {
        if (GameObject.Find("LevelSelectUIPanel") != null)
        {
            levelSelectUIManager = GameObject.Find("LevelSelectUIPanel").GetComponent<LevelSelectUIManager>();
        }
        FormatUserName();
        // Bonus and endless levels always show the raw score, even for ranked entries.
        if (GameManager.Instance.isBonusLevel || GameManager.Instance.isEndlessLevel)
        {
            userScoreText.text = userInfo.UserScore.ToString();
        }
        else if (uRanking != UserRanking.DEFAULT)
        {
            if (extraTimeFromPrevUser >= 0)
            {
                userScoreText.text = "+" + extraTimeFromPrevUser.ToString("F3");
            }
            else
            {
                userScoreText.text = extraTimeFromPrevUser.ToString("F3");
            }
        }
        else
        {
            userScoreText.text = userInfo.UserScore.ToString();
        }
        if (userInfo.isPlayer)
        {
            profileBackground.sprite = playerProfileBg;
        }
        UserAnim();
        startingYPos = transform.position.y;
        StartCoroutine(SetImage());

        screenHeight = 2 * Camera.main.orthographicSize;
        screenWidth = screenHeight * Camera.main.aspect;
    }

    void Update()
    {
        SetUserScale();
        transform.localScale = new Vector3(scaleTreshold, scaleTreshold, scaleTreshold);
        // Lowers the entry by 1 minus the scale relative to its starting y, for example 0.4 units
        // at scale 0.6.
        transform.position = new Vector3(transform.position.x, startingYPos + (scaleTreshold - 1), transform.position.z);

        if (isAnimationStarted)
        {
            this.transform.GetComponent<RectTransform>().localPosition = Vector3.Lerp(profileStartingPos, profileStartingPos - new Vector3(Screen.width * 2f, 0, 0), animTimer);
            animTimer += Time.deltaTime / 0.5f;
        }
        // Once the entry reaches its original x, the slide stops and the punch plays.
        if (this.transform.GetComponent<RectTransform>().localPosition.x <= profileStartingPos.x - Screen.width * 2f && isAnimationStarted)
        {
            UserAnimEnd();
        }
    }

    public void SetRankingImages()
    {
        userDefaultRankText.gameObject.SetActive(true);
        userDefaultRankText.text = userInfo.UserRanking.ToString() + ".";
    }

    void FormatUserName()
    {
        if (!userInfo.UserName.Equals(string.Empty))
        {
            string[] userNameSplitted = userInfo.UserName.Split(' ');
            if (userNameSplitted.Length > 1)
            {
                if (userNameSplitted[userNameSplitted.Length - 1] != string.Empty)
                {
                    // Keeps the first word and the last word's initial, so "Ab Cd Ef" becomes "Ab
                    // E."; a trailing space leaves an empty last word, so only the first word is
                    // kept.
                    userInfo.UserName = userNameSplitted[0] + " " + userNameSplitted[userNameSplitted.Length - 1][0] + ".";
                }
                else
                {
                    userInfo.UserName = userNameSplitted[0];
                }
            }
            else
            {
                userInfo.UserName = userNameSplitted[0];
            }
        }
        userNameText.text = userInfo.UserName;
    }

    IEnumerator SetImage()
    {
        // The loaded image replaces the texture's contents, and the sprite uses the texture's size
        // after loading, with its pivot at the bottom-left. An empty URL leaves the image
        // unchanged, and a failed download shows guestImage.
        Texture2D profileTexture = new Texture2D(128, 128, TextureFormat.DXT1, false);
        if (!userInfo.UserPicURL.Equals(string.Empty))
        {
            WWW url = new WWW(userInfo.UserPicURL);
            yield return url;
            if (url.error == null)
            {
                url.LoadImageIntoTexture(profileTexture);
                thisImage.sprite = Sprite.Create(profileTexture, new Rect(0.0f, 0.0f, profileTexture.width, profileTexture.height), Vector2.zero);
            }
            else
            {
                thisImage.sprite = guestImage;
            }
            url.Dispose();
        }
    }

    public void GetUserData(string userID)
    {
        if (FB.IsInitialized)
        {
            // Requests the user's name and a 100x100 picture; if the SDK is not initialized,
            // nothing is requested.
            FB.API(userID + "?fields=picture.width(100).height(100),name", HttpMethod.GET, UserDataCallBack);
        }
        else
        {
            Debug.Log("Facebook Not Inited");
        }
    }

    void UserDataCallBack(IGraphResult response)
    {
        Debug.Log(response.RawResult);
        facebookGraphResult = JSON.Parse(response.RawResult);
        // Reads picture.data.url from the Graph response and reloads the image from it.
        userInfo.UserPicURL = facebookGraphResult["picture"]["data"]["url"].Value;
        StartCoroutine(SetImage());
    }

    void UserAnim()
    {
        SetUserScale();
        // Moves the entry two screen widths to the right and records that as the start, so the
        // lerp in Update brings it back to where it was placed. Example: x 0 with a 1080 px wide
        // screen starts at 2160.
        this.transform.GetComponent<RectTransform>().localPosition += new Vector3(Screen.width * 2f, 0, 0);
        profileStartingPos = this.transform.GetComponent<RectTransform>().localPosition;
        isAnimationStarted = true;
    }

    void UserAnimEnd()
    {
        isAnimationStarted = false;
        transform.DOPunchPosition(Vector3.left * 25f, 1f, 5, 1f, false);
    }

    void SetUserScale()
    {
        // Scale is (1.25W - |x|) / 1.25W * 1.25, clamped to 0..1, where W is the screen width in
        // world units. With W = 10, x = 0 or 2.5 gives 1, x = 5 gives 0.75, and x = 12.5 or more
        // gives 0.
        scaleTreshold = ((screenWidth * 1.25f) - Mathf.Abs(transform.position.x)) / (screenWidth * 1.25f) * 1.25f;
        if (scaleTreshold < 0)
        {
            scaleTreshold = 0;
        }
        else if (scaleTreshold > 1f)
        {
            scaleTreshold = 1f;
        }
    }

}
