/*
 * Wraps the Facebook SDK for login, profile lookup and friend gifting. Awake keeps one instance,
 * initializes the SDK, and when a user is already logged in, chains GetUserInfo into
 * UserInfosCallback. That callback stores the user's ID and name in GameConstants, requests the
 * location, and posts the profile to the game server. Gifts travel as app requests whose data
 * string names the gift; GetAppRequestsDatas reads incoming requests, credits each through
 * ExecuteGifts and then deletes it. Every callback parses into the shared facebookGraphResult
 * field, overwriting the previous response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;

public class FBManager : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject.
    /// </summary>
    public static FBManager Instance;

    /// <summary>
    /// Holds whichever Graph response was parsed most recently, so it only has meaning inside the
    /// callback that just filled it.
    /// </summary>
    private JSONNode facebookGraphResult;

    private string userImageURL;

    private string getFriendsIds = "me?fields=friends.fields(id)";

    // Called when the script instance is being loaded.
    private void Awake() {
        // Only the surviving instance runs Initialize, so the SDK is set up once per session.
        if (Instance == null) {
            Instance = this;
            Initialize();
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Initialize the instance
    /// </summary>
    public void Initialize() {
        // Unlike InitCallback, the already-initialized branch marks the login type as FACEBOOK
        // before checking whether the user is logged in.
        if (!FB.IsInitialized) { // if facebook has not been initialized then initialize it
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        } else {
            GameConstants.Instance.UserLoginType = LoginType.FACEBOOK.ToString();
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            // if user is logged in then fetch the datas needed
            if (IsFBLoggedIn()) {
                GetUserInfo();
            }
        }
    }

    public bool IsFBLoggedIn() {
        if (FB.IsLoggedIn) {
            return true;
        } else {
            return false;
        }
    }

    public void DisconnectFB() {
        if (IsFBLoggedIn()) {
            FB.LogOut();
        }
    }

    /// <summary>
    /// Connect the user to facebook
    /// </summary>
    public void Connect() {
        // The login result always arrives in AuthCallBack, including when the user cancels.
        var perms = new List<string> {
            "public_profile",
            "email",
            "user_friends"
        };
        FB.LogInWithReadPermissions(perms, AuthCallBack);
    }

    /// <summary>
    /// Query the user's location
    /// </summary>
    public void GetUserLocation() {
        if (FB.IsLoggedIn) {
            // DisplayLocation extracts the country from this response.
            FB.API("/me?fields=location", HttpMethod.GET, DisplayLocation);
        }
    }

    /// <summary>
    /// Invite Facebook friends to the game
    /// </summary>
    public void AppInvite() {
        if (FB.IsLoggedIn) {
            // With no recipients or data, the SDK lets the user choose friends; only did_complete
            // is checked in InviteResult.
            FB.AppRequest(
                "Curve, curveee more curveeee!",
                null,
                null,
                null,
                null,
                null,
                null,
                InviteResult
            );
        }
    }

    public void SendGift() {
        if (FB.IsLoggedIn) {
            // The data string "gem" is what ExecuteGifts on the receiving side turns into one
            // extra gem.
            FB.AppRequest(
                "Take this gift!",
                null,
                null,
                null,
                null,
                "gem",
                "This is my gift for you",
                result => {
                    Debug.Log(result.RawResult);
                }
            );
        }
    }

    public void GetAppRequestsDatas() {
        // Each returned request carries the gift name in data and the sender in from, which
        // AppRequestsCallBack uses.
        FB.API("me?fields=apprequests{data,from}", HttpMethod.GET, AppRequestsCallBack);
    }

    void ExecuteGifts(string giftName, string friendID) {
        Debug.Log("Executing Gift From: " + friendID + " Gift: " + giftName);
        // Lowercasing lets enum names match the cases; FBGiftTypes.FireBall is sent as "FireBall"
        // and lands in the "fireball" case, adding one to FireBallInventory.
        giftName = giftName.ToLower();
        switch (giftName) {
            case "gem":
                GameConstants.Instance.CurrentGem++;
                break;

            case "fireball":
                GameConstants.Instance.FireBallInventory++;
                break;

            case "fireammo":
                GameConstants.Instance.FireAmmoInventory++;
                break;

            case "slowdown":
                GameConstants.Instance.SlowDownInventory++;
                break;

            // Life requests and unknown names change nothing, but the caller still deletes the
            // request.
            case "life":
                break;

            case "lifeRequest":
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The enum name becomes the request's data field, which is read back by the receiver's
    /// ExecuteGifts.
    /// </summary>
    public void SendFriendGift(string userId, FBGiftTypes currGiftToSend) {
        if (FB.IsLoggedIn) {
            var userIds = new List<string>();
            userIds.Add(userId);

            FB.AppRequest(
                "Take this gift!",
                userIds,
                null,
                null,
                null,
                currGiftToSend.ToString(),
                "This is my gift for you",
                result => {
                    Debug.Log(result.RawResult);
                }
            );
        }
    }

    public void GetFriendDatas() {
        FB.API("me?fields=friends.limit(100).fields(picture)", HttpMethod.GET, FriendsInfoCallback);
    }

    private void FriendsInfoCallback(IGraphResult response) {
        // Only friends who also use the app appear in the friends list, capped at 100 by the
        // query.
        facebookGraphResult = JSON.Parse(response.RawResult);
        JSONArray AllResults = facebookGraphResult["friends"]["data"].AsArray;
        Debug.Log(AllResults);
        foreach (JSONNode friend in AllResults) {
            Debug.Log("ID : " + friend["scores"]["data"][0]["user"]["id"].Value);
            Debug.Log("Name : " + friend["scores"]["data"][0]["user"]["name"].Value);
            Debug.Log("Picture : " + friend["picture"]["data"]["url"].Value);
        }
    }

    /// <summary>
    /// Query the user's profile data
    /// </summary>
    public void GetUserInfo() {
        FB.API("me?fields=id,name,picture", HttpMethod.GET, UserInfosCallback);
    }

    private void UserInfosCallback(IGraphResult response) {
        // The user ID stored below comes from the access token rather than from the parsed Graph
        // id.
        AccessToken aToken = AccessToken.CurrentAccessToken;
        facebookGraphResult = JSON.Parse(response.RawResult);
        Debug.Log(facebookGraphResult.ToString());
        Debug.Log("ID : " + facebookGraphResult["id"].Value);
        Debug.Log("Name: " + facebookGraphResult["name"].Value);
        Debug.Log("Picture URL: " + facebookGraphResult["picture"]["data"]["url"].Value);
        userImageURL = facebookGraphResult["picture"]["data"]["url"].Value;

        GameConstants.Instance.UserID = aToken.UserId;
        GameConstants.Instance.UserName = facebookGraphResult["name"].Value;

        GetUserLocation();
        Debug.Log("Getting User Infos");
        // The server receives the Graph id as the unique name along with the display name and
        // picture URL.
        StartCoroutine(CreateOrUpdateUser(facebookGraphResult["id"].Value, facebookGraphResult["name"].Value, facebookGraphResult["picture"]["data"]["url"].Value));

    }

    private void AuthCallBack(ILoginResult result) {
       
        if (FB.IsLoggedIn) {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            Debug.Log(aToken.UserId);
            foreach (string perm in aToken.Permissions) {
                Debug.Log(perm);
            }
            // StartCoroutine runs the coroutine up to its first yield right away, so that part
            // sees the login type and user ID as they were before the lines below change them.
            StartCoroutine(GameConstants.Instance.SetUserData(false));

            GameConstants.Instance.UserLoginType = LoginType.FACEBOOK.ToString();
            GameConstants.Instance.UserID = aToken.UserId;

            //GameConstantsInit and Load Last Stats
            GameConstants.Instance.Init(true);

            // GetUserInfo ends up posting to the server through CreateOrUpdateUser, as it does on
            // startup.
            GetUserLocation();
            GetUserInfo();
            var permissions = new List<string>() {
                "publish_actions"
            };
            Debug.Log("FB LOGGED IN");

        } else {
            Debug.Log("User cancelled login");
        }
    }

    private void DisplayLocation(IResult result) {
        var N = JSON.Parse(result.RawResult);
        // ToString on a SimpleJSON string node keeps the quotes, so splitting on the quote mark
        // leaves the bare text at index 1. For example "\"Paris, France\"" becomes "Paris,
        // France", then splitting on the comma and removing spaces gives "France".
        var locationName = N["location"]["name"].ToString();
        string[] fullLocation;
        string onlyCountry = string.Empty;
        fullLocation = locationName.Split('\"');

        // When the split yields no quoted text, UserLocation keeps its previous value.
        if (fullLocation.Length > 1) {
            fullLocation = fullLocation[1].Split(',');
            onlyCountry = fullLocation[1];
            onlyCountry = onlyCountry.Replace(" ", string.Empty);
            Debug.Log(onlyCountry);
            GameConstants.Instance.UserLocation = onlyCountry;
        }
    }

    public void InviteResult(IAppRequestResult r) {
        facebookGraphResult = JSON.Parse(r.RawResult);
        if (facebookGraphResult["did_complete"].AsBool) {
            Debug.Log("User Invited Friends");
        }
    }

    private void AppRequestsCallBack(IGraphResult result) {
        facebookGraphResult = JSON.Parse(result.RawResult);
        JSONArray AllResults = facebookGraphResult["apprequests"]["data"].AsArray;
        foreach (JSONNode item in AllResults) {
            Debug.Log("Friends Name: " + item["from"]["name"].Value);
            Debug.Log("Friends ID : " + item["from"]["id"].Value);
            Debug.Log("Received Gift: " + item["data"].Value);
            Debug.Log("Gift ID: " + item["id"].Value);
            // The gift is credited before the request is deleted; the delete is sent no matter
            // what ExecuteGifts did with the name.
            ExecuteGifts(item["data"].Value, item["from"]["id"].Value);
            // Deleting the request keeps the next fetch from crediting it again.
            FB.API("/?ids=" + item["id"].Value, HttpMethod.DELETE, r => {
                Debug.Log(r.RawResult);
            });
        }
    }

    /// <summary>
    /// FB init callback
    /// </summary>
    private void InitCallback() {
        // The same follow-up as Initialize's already-initialized branch, except that the login
        // type is left unchanged.
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
            // if user is logged in then fetch the datas needed
            if (IsFBLoggedIn()) {
                GetUserInfo();
            }
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// Update when Unity is hidden
    /// </summary>
    /// <param name="isGameShown"></param>
    private void OnHideUnity(bool isGameShown) {
        // Setting timeScale to 0 stops time-driven gameplay while the SDK overlay covers the game.
        if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public IEnumerator CreateOrUpdateUser(string UserUniqueName, string userRealName, string userPicture) {

        string hash;
        WWWForm wwwForm;
        WWW hs_post;

        // The hash covers the unique name and picture URL plus GameConstants.secretKey, but not
        // userRealName or userType.
        hash = GameConstants.Instance.Md5Sum(UserUniqueName+userPicture + GameConstants.Instance.secretKey);

        wwwForm= new WWWForm();
        wwwForm.AddField("name", UserUniqueName);
        wwwForm.AddField("userRealName", userRealName);
        wwwForm.AddField("picture", userPicture);
        wwwForm.AddField("userType", LoginType.FACEBOOK.ToString());
        wwwForm.AddField("hash", hash);


        hs_post = new WWW(GameConstants.Instance.createUserURL, wwwForm);
        // Yielding the WWW suspends the coroutine until the request finishes; only then are error
        // and text valid.
        yield return hs_post; // Wait until the download is done
        if (hs_post.error == null) {
            Debug.Log("WWW Ok!: \n" + hs_post.text);
        } else {
            Debug.Log("There was an error posting the high score: " + hs_post.error);
        }

    }
}

/// <summary>
/// These names are sent verbatim as request data and matched in lowercase by ExecuteGifts.
/// </summary>
public enum FBGiftTypes {
    Gem,
    FireBall,
    FireAmmo,
    SlowDown,
    Life
}
