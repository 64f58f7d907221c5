/*
 * Holds one user's ID, name, picture URL, score and ranking, plus flags for first, second or third
 * place and for being the player; it is marked serializable so Unity can store its public fields.
 */
using System;
using UnityEngine;
using Facebook.Unity;

[Serializable]
public class PublicUser
{
    public string UserID;
    public string UserName;
    public string UserPicURL;
    public float UserScore;
    public int UserRanking;

    public bool isFirst;
    public bool isSecond;
    public bool isThird;
    public bool isPlayer;

    /// <summary>
    /// UserScore and UserRanking stay at 0 here, and every flag starts false.
    /// </summary>
    public PublicUser(string userId, string userName, string userPicURL)
    {
        this.UserID = userId;
        this.UserName = userName;
        this.UserPicURL = userPicURL;
    }

    public PublicUser(string userId, string userName, string userPicURL, float userScore, int userRanking)
    {
        this.UserID = userId;
        this.UserName = userName;
        this.UserPicURL = userPicURL;
        this.UserScore = userScore;
        this.UserRanking = userRanking;
    }
}
