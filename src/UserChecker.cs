/*
 * Builds a horizontally scrolling leaderboard of user cards for the current level from
 * tab-separated server replies. OnEnable picks the level key, sizes the card template to the
 * viewport and, by login type, starts either the rank-centred query (GetUserRank then GetScores)
 * or the public query. The friends button instead gathers Facebook friend IDs and queries each
 * one. Every path fills publicUsers and elementCount, then SetUsers sorts, flags and sizes the
 * content area, and CreateUser instantiates one card per entry. DeleteCurrentLBContent must run
 * before a new query, since it resets the shared lists, scroll offsets and panel position.
 */
using DG.Tweening;
using Facebook.Unity;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserChecker : MonoBehaviour
{
    public GameObject facebookButton;
    public GameObject customLeaderBoardButtons;
    public GameObject facebookFriendsButton;
    public GameObject publicUsersButton;
    public List<string> facebookFriendIds;
    public List<PublicUser> publicUsers;
    public List<GameObject> currentUsers;
    public GameObject userImage;
    public GameObject usersScrollView;
    public GameObject usersViewPort;
    public GameObject usersContentArea;
    private GameObject createdUserImage;
    /// <summary>
    /// Vertical margin above and below each card; twice it is taken off the viewport height when
    /// the template is scaled.
    /// </summary>
    private float heightTreshold = 20f;
    /// <summary>
    /// Horizontal gap between cards; OnEnable replaces this start value with imageWidth / 250.
    /// </summary>
    private float widthTreshold = -25f;
    private float imageWidth;
    private float imageHeight;
    private float currentHeightOfScrollArea;
    private float currentWidthOfViewPort;
    private float userImageScaleFactor;
    private JSONNode facebookGraphResult;
    private JSONArray friendsDatas;
    private List<GameObject> contentChildren;
    private int elementCount;
    private float friendsPanelHeight;
    private bool isPanelOpened = false;
    private Vector3 panelStartPos;
    private int userCurrentRank;
    private int totalPlayerCountInCurrentLevel;
    private bool isUserOnLeaderBoard = false;
    /// <summary>
    /// Index of the player's entry in the sorted publicUsers, read by SlideContentAreaToMatchUser.
    /// </summary>
    private int usersOrder = 0;
    private int intTryScore;
    private float floatTryScore;
    private string levelToPostScore;

    private void Awake()
    {
        facebookFriendIds = new List<string>();
        publicUsers = new List<PublicUser>();
        currentUsers = new List<GameObject>();
    }

    private void OnEnable()
    {
        // Endless levels use a "Level0" prefix: endlessLevelLevel 3 gives "Level03", 12 gives
        // "Level012", zero or below gives "Level0"; normal level 5 gives "Level5".
        if (GameManager.Instance.isEndlessLevel)
        {
            if (GameManager.Instance.endlessLevelLevel <= 0)
            {
                levelToPostScore = "Level0";
            }
            else
            {
                levelToPostScore = "Level0" + GameManager.Instance.endlessLevelLevel.ToString();
            }
        }
        else
        {
            levelToPostScore = "Level" + GameManager.Instance.currentLevel.ToString();
        }

        Debug.Log("Looking leaderboard for:  " + levelToPostScore);

        publicUsers.Clear();
        // Captured so DeleteCurrentLBContent can put the panel back.
        panelStartPos = gameObject.transform.position;
        friendsPanelHeight = gameObject.GetComponent<RectTransform>().rect.height;

        usersContentArea.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
        currentHeightOfScrollArea = usersViewPort.GetComponent<RectTransform>().rect.height;
        currentWidthOfViewPort = usersViewPort.GetComponent<RectTransform>().rect.width;

        // Scales the template so its height fills the viewport minus both margins: a 240-high
        // viewport and a 100-high template give (240 - 40) / 100 = 2, doubling both sides. Cards
        // instantiated later copy this size.
        userImageScaleFactor = (currentHeightOfScrollArea - 2 * heightTreshold) / userImage.GetComponent<RectTransform>().sizeDelta.y;
        userImage.GetComponent<RectTransform>().sizeDelta = new Vector2(userImage.GetComponent<RectTransform>().sizeDelta.x * userImageScaleFactor, userImage.GetComponent<RectTransform>().sizeDelta.y * userImageScaleFactor);

        imageWidth = userImage.GetComponent<RectTransform>().rect.width;
        imageHeight = userImage.GetComponent<RectTransform>().rect.height;

        // A 100-wide card gives a gap of 0.4.
        widthTreshold = imageWidth / 250;

        // Facebook and local logins both use the rank-centred query; any other login type gets the
        // public leaderboard with the switch buttons left as they are.
        if (FBManager.Instance.IsFBLoggedIn() && GameConstants.Instance.currentLoginType == LoginType.FACEBOOK)
        {
            BeginCheckingScores();
            facebookFriendsButton.SetActive(true);
            publicUsersButton.SetActive(false);
        }
        else if (GameConstants.Instance.currentLoginType == LoginType.LOCAL)
        {
            BeginCheckingScores();
            facebookFriendsButton.SetActive(false);
            publicUsersButton.SetActive(false);
        }
        else
        {
            StartCoroutine(CheckPublicLeaderboard());
        }


    }

    private void OnDisable()
    {
        DeleteCurrentLBContent();
    }

    private void Update()
    {
        // Runs every frame so button visibility follows login changes, such as a Facebook connect
        // completing.
        CheckFacebookConditions();
    }

    /*
     *  Button Functions
     * 
     */

    public void ConnectFBButtonPressed()
    {
        SoundManager.Instance.PlaySound(SoundTypes.BUTTONCLICK);
        FBManager.Instance.Connect();
    }

    /// <summary>
    /// Resets all shared list state: counters, player flag, scroll offset, any running DOTween on
    /// the panel and its position, both lists and every card under the content area. Children are
    /// collected first, then each is destroyed.
    /// </summary>
    private void DeleteCurrentLBContent()
    {
        usersOrder = 0;
        isUserOnLeaderBoard = false;
        usersContentArea.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
        transform.DOComplete();
        isPanelOpened = false;
        transform.position = panelStartPos;
        currentUsers.Clear();
        publicUsers.Clear();
        contentChildren = new List<GameObject>();
        foreach (Transform child in usersContentArea.transform)
        {
            contentChildren.Add(child.gameObject);
        }
        contentChildren.ForEach(delegate (GameObject child)
        {
            Destroy(child);
        });
    }

    public IEnumerator CheckPublicLeaderboard()
    {
        elementCount = 0;
        publicUsers.Clear();

        // The hash sent with the request is the Md5Sum of the level key joined with secretKey.
        string getScoreHashKey = GameConstants.Instance.Md5Sum(levelToPostScore + GameConstants.Instance.secretKey);

        WWWForm form = new WWWForm();
        form.AddField("levelname", levelToPostScore);

        // Bonus and endless levels are both reported to the server as bonus.
        if (GameManager.Instance.isBonusLevel || GameManager.Instance.isEndlessLevel)
        {
            form.AddField("isBonus", true.ToString());
        }
        else
        {
            form.AddField("isBonus", false.ToString());
        }

        form.AddField("userType", GameConstants.Instance.currentLoginType.ToString());
        form.AddField("hash", getScoreHashKey);

        WWW www = new WWW(GameConstants.Instance.getPublicScoresURL, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("CheckPublicLeaderboard Ok!: \n");
            www.text.Replace("\n\n", "\n");
            string[] rows = www.text.Split(new char[] { '\n' });
            foreach (string row in rows)
            {
                string[] rowDatas;
                rowDatas = row.Split(new char[] { '\t' });
                // Rows are split on tabs into ID, name, a third string, score and ranking. Rows
                // with an empty first field, fewer than five fields or a score not above zero are
                // skipped. A non-numeric score or ranking makes Parse throw, ending the coroutine
                // before SetUsers.
                if (!(rowDatas[0].Equals(String.Empty)))
                {
                    if ((rowDatas.Length > 4) && (float.Parse(rowDatas[3]) > 0))
                    {
                        publicUsers.Add(new PublicUser(rowDatas[0], rowDatas[1], rowDatas[2], float.Parse(rowDatas[3]), int.Parse(rowDatas[4])));
                        elementCount++;
                    }
                }
            }
            SetUsers();
        }
        else
        {
            Debug.Log("There was an error getting the Public scores: " + www.error);
        }
    }

    /// <summary>
    /// Clears the current list, swaps the switch buttons, then asks the Graph API for friends; the
    /// flow continues in FriendsDatasCallBack.
    /// </summary>
    public void GetFacebookFriendScores()
    {
        DeleteCurrentLBContent();

        facebookFriendsButton.SetActive(false);
        publicUsersButton.SetActive(true);

        FB.API("me?fields=friends.fields(id,name,picture)", HttpMethod.GET, FriendsDatasCallBack);
    }

    /// <summary>
    /// Clears the list and starts the rank lookup, which in turn starts GetScores.
    /// </summary>
    public void BeginCheckingScores()
    {
        DeleteCurrentLBContent();

        facebookFriendsButton.SetActive(true);
        publicUsersButton.SetActive(false);

        StartCoroutine(GetUserRank(levelToPostScore));
    }

    //Callback of FacebookAPI.done 
    private void FriendsDatasCallBack(IGraphResult response)
    {
        elementCount = 0;
        facebookFriendIds.Clear();
        // The player's own ID goes first, so the player's score appears among the friends.
        facebookFriendIds.Add(GameConstants.Instance.UserID);
        facebookGraphResult = JSON.Parse(response.RawResult);
        friendsDatas = facebookGraphResult["friends"]["data"].AsArray;
        foreach (JSONNode friend in friendsDatas)
        {
            facebookFriendIds.Add(friend["id"]);
        }
        StartCoroutine(GetSingleScores(levelToPostScore));
    }

    //Query SingleData to Get Current scores For Facebook Friend Leaderboard
    private IEnumerator GetSingleScores(string levelName)
    {
        // One request per ID, each awaited before the next, so N IDs cost N sequential round
        // trips; SetUsers runs once after all of them.
        foreach (string friend in facebookFriendIds)
        {
            string FriendIdMD5 = GameConstants.Instance.Md5Sum(friend + GameConstants.Instance.secretKey);

            WWWForm form = new WWWForm();
            form.AddField("levelname", levelName);
            form.AddField("UserUniqueName", friend);
            form.AddField("isBonus", (GameManager.Instance.isBonusLevel || GameManager.Instance.isEndlessLevel).ToString());
            form.AddField("hash", FriendIdMD5);

            WWW www = new WWW(GameConstants.Instance.getSingleScoreURL, form);
            yield return www;
            if (www.error == null)
            {
                Debug.Log("Get single level for friend with Id: " + friend + "  OK");
                string[] result = www.text.Split(new char[] { '\t' });
                // Only a reply of exactly five tab fields counts as a score; anything else is
                // skipped without a log.
                if (result.Length == 5)
                {
                    elementCount++;
                    publicUsers.Add(new PublicUser(result[0], result[1], result[2], float.Parse(result[3]), int.Parse(result[4])));
                }
            }
            else
            {
                Debug.Log("Get single Level Error: " + www.error);
            }
            www.Dispose();
        }
        SetUsers();
    }

    //Query all User Datas(name picture etc) to get single scores
    private IEnumerator GetScores(string levelName, int extraAfterUsers, int extraBeforeUsers)
    {
        elementCount = 0;
        publicUsers.Clear();
        string getScoreHashKey = GameConstants.Instance.Md5Sum(levelName + GameConstants.Instance.UserID + GameConstants.Instance.secretKey);

        WWWForm form = new WWWForm();
        form.AddField("levelname", levelName);
        form.AddField("UserUniqueName", GameConstants.Instance.UserID);
        form.AddField("ExtraUsersAfterUser", extraAfterUsers.ToString());
        form.AddField("ExtraUsersBeforeUser", extraBeforeUsers.ToString());

        if (GameManager.Instance.isBonusLevel || GameManager.Instance.isEndlessLevel)
        {
            form.AddField("isBonus", true.ToString());
        }
        else
        {
            form.AddField("isBonus", false.ToString());
        }

        form.AddField("userType", GameConstants.Instance.currentLoginType.ToString());
        form.AddField("hash", getScoreHashKey);

        WWW www = new WWW(GameConstants.Instance.getConnectedPublicScoresURL, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("Connected Leaderboard scores get");
            www.text.Replace("\n\n", "\n");
            string[] rows = www.text.Split(new char[] { '\n' });
            foreach (string row in rows)
            {
                string[] rowDatas;
                rowDatas = row.Split(new char[] { '\t' });
                if (!(rowDatas[0].Equals(String.Empty)))
                {
                    if ((rowDatas.Length > 4) && (float.Parse(rowDatas[3]) > 0))
                    {
                        publicUsers.Add(new PublicUser(rowDatas[0], rowDatas[1], rowDatas[2], float.Parse(rowDatas[3]), int.Parse(rowDatas[4])));
                        elementCount++;
                    }
                }
            }
            SetUsers();
        }
        else
        {
            Debug.Log("There was an error getting the Connected public scores: " + www.error);
        }
    }

    private void SetUsers()
    {
        // Width is every card plus a gap on each side of each card, minus the viewport width: 3
        // cards of width 100 with gap 0.4 in a 250-wide viewport give 300 + 1.6 - 250 = 51.6.
        usersContentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(elementCount * imageWidth + (elementCount + 1) * widthTreshold - currentWidthOfViewPort, usersContentArea.GetComponent<RectTransform>().sizeDelta.y);

        // Ascending UserRanking puts the best rank at index 0; the index, not the ranking value,
        // decides the top-three flags.
        publicUsers.Sort(delegate (PublicUser a, PublicUser b)
        {
            return a.UserRanking.CompareTo(b.UserRanking);
        });

        if (publicUsers.Count > 0)
        {
            for (int i = 0; i < publicUsers.Count; i++)
            {
                if (publicUsers[i].UserScore > 0)
                {
                    // The player's entry is renamed to the localized "You" and its index kept for
                    // scrolling.
                    if (publicUsers[i].UserID == GameConstants.Instance.UserID)
                    {
                        publicUsers[i].isPlayer = true;
                        publicUsers[i].UserName = LanguageLocalization.Instance.langDictionary["You"];

                        isUserOnLeaderBoard = true;
                        usersOrder = i;
                    }

                    if (isPanelOpened == false)
                    {
                        isPanelOpened = true;
                    }

                    switch (i)
                    {
                        case 0:
                            publicUsers[i].isFirst = true;
                            break;
                        case 1:
                            publicUsers[i].isSecond = true;
                            break;
                        case 2:
                            publicUsers[i].isThird = true;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        // Scrolling moves only the content area's offsets, so it can run before any card exists.
        if (isUserOnLeaderBoard)
        {
            SlideContentAreaToMatchUser();
        }

        // Cards are built only after every flag is set, so each card reads final data.
        StartCoroutine(CreateUser());

        Debug.Log("Setting Users Finished");
    }

    private IEnumerator CreateUser()
    {
        if (publicUsers.Count > 0)
        {
            for (int i = 0; i < publicUsers.Count; i++)
            {
                createdUserImage = Instantiate(userImage, Vector3.zero, Quaternion.identity);
                currentUsers.Add(createdUserImage);
                createdUserImage.GetComponent<UserInfo>().userInfo = publicUsers[i];
                createdUserImage.transform.SetParent(usersContentArea.transform);
                // Scale is reset after parenting so the parent's scale does not resize the card.
                createdUserImage.transform.localScale = Vector3.one;

                switch (i)
                {
                    case 0:
                        createdUserImage.GetComponent<UserInfo>().uRanking = UserRanking.FIRST;
                        break;
                    case 1:
                        createdUserImage.GetComponent<UserInfo>().uRanking = UserRanking.SECOND;
                        break;
                    case 2:
                        createdUserImage.GetComponent<UserInfo>().uRanking = UserRanking.THIRD;
                        break;
                    default:
                        createdUserImage.GetComponent<UserInfo>().uRanking = UserRanking.DEFAULT;
                        break;
                }

                if (i > 0)
                {
                    // Each later card stores its score minus the first entry's: first 40 and this
                    // one 55 give 15.
                    createdUserImage.GetComponent<UserInfo>().extraTimeFromPrevUser = publicUsers[i].UserScore - publicUsers[0].UserScore; //Score deltası SET
                }

                // The shared PublicUser's ranking is incremented once per card, just before
                // SetRankingImages reads it.
                createdUserImage.GetComponent<UserInfo>().userInfo.UserRanking++;
                createdUserImage.GetComponent<UserInfo>().SetRankingImages();

                // Card i's centre is half a width, plus i slots (card plus gap), plus one leading
                // gap from the content x: width 100, gap 0.4, card 2 gives 50 + 200.8 + 0.4 =
                // 251.2. Vertically it sits half a height plus the top margin down.
                createdUserImage.transform.localPosition = new Vector3(usersContentArea.transform.position.x + imageWidth / 2 + i * (imageWidth + widthTreshold) + widthTreshold, -imageHeight / 2 - heightTreshold, usersContentArea.transform.position.z - 5);

                if (publicUsers[i].isPlayer)
                {
                    Debug.Log("Im da fuckin player do somtehing for me");
                }
                // The short wait makes cards appear one after another.
                yield return new WaitForSeconds(0.02f);
            }
        }
    }

    //To Determine What Update Ranks
    private IEnumerator GetUserRank(string levelName)
    {
        string[] rowDatas = null;
        string getScoreHashKey = GameConstants.Instance.Md5Sum(levelName + GameConstants.Instance.UserID + GameConstants.Instance.secretKey);

        WWWForm form = new WWWForm();
        form.AddField("levelname", levelName);
        form.AddField("UserUniqueName", GameConstants.Instance.UserID);

        if (GameManager.Instance.isBonusLevel || GameManager.Instance.isEndlessLevel)
        {
            form.AddField("isBonus", true.ToString());
        }
        else
        {
            form.AddField("isBonus", false.ToString());
        }

        form.AddField("userType", GameConstants.Instance.currentLoginType.ToString());
        form.AddField("hash", getScoreHashKey);

        WWW www = new WWW(GameConstants.Instance.getUserRankURL, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("Get User Rank OK");
            www.text.Replace("\n\n", "\n");
            rowDatas = www.text.Split(new char[] { '\t' });
            // A reply with fewer than two fields starts no score query, so the list stays empty.
            if (rowDatas.Length > 1)
            {
                int extraBeforeUsers = 0;
                int extraAfterUsers = 0;

                userCurrentRank = int.Parse(rowDatas[0]);
                totalPlayerCountInCurrentLevel = int.Parse(rowDatas[1]);

                // At most six entries above the player; the rest go below: rank 1 gives 0 and 11,
                // rank 5 gives 2 and 9, rank 20 gives 6 and 5.
                extraBeforeUsers = Mathf.Clamp(userCurrentRank - 3, 0, 6);
                extraAfterUsers = 11 - extraBeforeUsers;

                StartCoroutine(GetScores(levelName, extraAfterUsers, extraBeforeUsers));
            }
        }
        else
        {
            Debug.Log("There was an error getting User Rank: " + www.error);
        }
    }

    /// <summary>
    /// Fills the list with generated entries and no request: entry 0 carries the player's ID, and
    /// entry i gets score (i + 1) * 10 and ranking i, so 3 entries score 10, 20 and 30.
    /// </summary>
    private void SetDebugFriends(int totalElements)
    {
        usersContentArea.GetComponent<RectTransform>().sizeDelta = new Vector2(totalElements * imageWidth + (totalElements + 1) * widthTreshold - currentWidthOfViewPort, usersContentArea.GetComponent<RectTransform>().sizeDelta.y);
        if (totalElements > 0)
        {
            isPanelOpened = true;
        }

        for (int i = 0; i < totalElements; i++)
        {
            if (i == 0)
            {
                publicUsers.Add(new PublicUser(GameConstants.Instance.UserID, "User" + i.ToString(), string.Empty, (i + 1) * 10, i));
            }
            else
            {
                publicUsers.Add(new PublicUser(i.ToString(), "User" + i.ToString(), string.Empty, (i + 1) * 10, i));
            }
            elementCount++;
        }
        SetUsers();
    }

    //Do Not Touch This
    private void SlideContentAreaToMatchUser()
    {
        // The shift equals usersOrder slot widths, making the player's card the first visible:
        // usersOrder 3 with a 100.4 slot moves the content 301.2 left; index 0 causes no shift.
        float multiplier = 1f * (imageWidth + widthTreshold);
        if ((usersOrder + 1) * (imageWidth + widthTreshold) - multiplier > 0)
        {
            // With offsetMin reset to zero beforehand, both offsets move by the same amount, so
            // the content slides without changing width.
            usersContentArea.GetComponent<RectTransform>().offsetMax -= new Vector2(1 * ((usersOrder + 1) * (imageWidth + widthTreshold) - multiplier), 0);
            usersContentArea.GetComponent<RectTransform>().offsetMin = new Vector2(-1 * ((usersOrder + 1) * (imageWidth + widthTreshold) - multiplier), 0);
        }
    }

    /// <summary>
    /// Facebook login shows the switch buttons; local login hides both; otherwise the connect
    /// button shows only in SelectLevelScene.
    /// </summary>
    private void CheckFacebookConditions()
    {
        if (FBManager.Instance.IsFBLoggedIn() && GameConstants.Instance.currentLoginType == LoginType.FACEBOOK)
        {
            facebookButton.SetActive(false);
            customLeaderBoardButtons.SetActive(true);
        }
        else if (GameConstants.Instance.currentLoginType == LoginType.LOCAL)
        {
            facebookButton.SetActive(false);
            customLeaderBoardButtons.SetActive(false);
        }
        else
        {
            if (SceneManager.GetActiveScene().name.Equals("SelectLevelScene"))
            {
                facebookButton.SetActive(true);
            }
            else
            {
                facebookButton.SetActive(false);
            }

            customLeaderBoardButtons.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves buttons untouched while a Facebook session is active or the login type is neither
    /// Facebook nor local; otherwise sets them as CheckFacebookConditions does.
    /// </summary>
    private void CheckLoginTypeAndActivateProperButtons()
    {
        if (FBManager.Instance.IsFBLoggedIn())
        {
            return;
        }
        else if (GameConstants.Instance.currentLoginType == LoginType.FACEBOOK)
        {
            facebookButton.SetActive(false);
            customLeaderBoardButtons.SetActive(true);
        }
        else if (GameConstants.Instance.currentLoginType == LoginType.LOCAL)
        {
            facebookButton.SetActive(false);
            customLeaderBoardButtons.SetActive(false);
        }
        else
        {
            return;
        }
    }
}
