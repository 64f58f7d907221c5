using System;
using System.Collections;
using UnityEngine;

// Singleton holding the player's saved state and the game server's addresses. The state lives in
// PlayerPrefs: the signed-in user (UserID, login type, name, e-mail, location) under plain keys, the
// lives, gems and spells under keys ending in the UserID ("" for a player who is not signed in), so
// each user keeps their own. Level results ("IsLevel{n}Completed" and the like) are written by the
// callers under plain keys and belong to the device.
public class GameConstants : MonoBehaviour {
    public static GameConstants Instance;

    [Header ("* Server *")]
    public string createUserURL = "http://gameserver.invalid/createUser.php";
    public string checkUserExistsURL = "http://gameserver.invalid/checkUserExists.php";
    public string getPublicScoresURL = "http://gameserver.invalid/getPublicScores.php";
    public string getConnectedPublicScoresURL = "http://gameserver.invalid/getConnectedPublicScores.php";
    public string getUserRankURL = "http://gameserver.invalid/getUserRank.php";
    public string getSingleScoreURL = "http://gameserver.invalid/getSingleScore.php";
    public string postScoreURL = "http://gameserver.invalid/postScore.php";
    public string recordUserScoresURL = "http://gameserver.invalid/recordUserScores.php";
    public string secretKey = "gameServerSecretKey";

    [Header ("* User *")]
    public string UserID = string.Empty;
    public string UserName = string.Empty;
    public string UserLocation = string.Empty;
    public string LocalUserEmail = string.Empty;
    public string UserLoginType = LoginType.NONE.ToString ();

    public LoginType currentLoginType {
        get { return (LoginType) Enum.Parse (typeof (LoginType), UserLoginType); }
    }

    [Header ("* Player Datas *")]
    public int MaxLife = 5;
    public int CurrentStars;
    public int totalLevelCount = 180;

    // Lives, gems, spells and the purchase flags are read from and written to PlayerPrefs as they
    // change, so closing the game keeps them.
    public int CurrentLife { get { return PlayerPrefs.GetInt (UserKey ("CurrentLife"), MaxLife); } set { PlayerPrefs.SetInt (UserKey ("CurrentLife"), value); } }
    public int CurrentGem { get { return PlayerPrefs.GetInt (UserKey ("CurrentGem")); } set { PlayerPrefs.SetInt (UserKey ("CurrentGem"), value); } }
    public int FireBallInventory { get { return PlayerPrefs.GetInt (UserKey ("FireBallInventory")); } set { PlayerPrefs.SetInt (UserKey ("FireBallInventory"), value); } }
    public int FireAmmoInventory { get { return PlayerPrefs.GetInt (UserKey ("FireAmmoInventory")); } set { PlayerPrefs.SetInt (UserKey ("FireAmmoInventory"), value); } }
    public int SlowDownInventory { get { return PlayerPrefs.GetInt (UserKey ("SlowDownInventory")); } set { PlayerPrefs.SetInt (UserKey ("SlowDownInventory"), value); } }
    // Store purchases belong to the device's store account, not to a game user.
    public bool isNoAdsPurchased { get { return PlayerPrefs.GetInt ("IsNoAdsPurchased") == 1; } set { PlayerPrefs.SetInt ("IsNoAdsPurchased", value ? 1 : 0); } }
    public bool isUnlimitedLivesPurchased { get { return PlayerPrefs.GetInt ("IsUnlimitedLivesPurchased") == 1; } set { PlayerPrefs.SetInt ("IsUnlimitedLivesPurchased", value ? 1 : 0); } }

    [Header ("* Lives *")]
    // Seconds until the next life comes back; 0 while lives are full.
    public int remaininTimeToIncreaseLife;
    public int lifeRefillSeconds = 20 * 60;
    public int temporaryUnlimitedLivesSeconds = 60 * 60;

    // Times are kept in UTC; the last refill time is when the running life timer started.
    DateTime lastLifeRefillTime, savedLifeRefillTime, unlimitedLivesEndTime;
    // The star total of the last score save, to tell whether a new result changed it.
    int savedStars;

    void Awake () {
        if (Instance == null) {
            Instance = this;
            Init (false);
        }
        else if (Instance != this) {
            Destroy (gameObject);
        }
    }

    void Update () {
        CheckRemainingLife ();
    }

    // Loads the state of the current user. At start (false) the last signed-in user is read back;
    // after a login or logout (true) the caller has just set the new user, who is kept as the one to
    // load at the next start.
    public void Init (bool isUserChanged) {
        if (isUserChanged) {
            SaveSession ();
        }
        else {
            UserID = PlayerPrefs.GetString ("UserID", string.Empty);
            UserName = PlayerPrefs.GetString ("UserName", string.Empty);
            UserLocation = PlayerPrefs.GetString ("UserLocation", string.Empty);
            LocalUserEmail = PlayerPrefs.GetString ("LocalUserEmail", string.Empty);
            UserLoginType = PlayerPrefs.GetString ("UserLoginType", LoginType.NONE.ToString ());
        }

        lastLifeRefillTime = GetTime (UserKey ("LastLifeRefillTime"), DateTime.UtcNow);
        savedLifeRefillTime = lastLifeRefillTime;
        unlimitedLivesEndTime = GetTime (UserKey ("UnlimitedLivesEndTime"), DateTime.MinValue);

        CalculateCurrentStars ();
        savedStars = CurrentStars;
        CheckRemainingLife ();
    }

    // Saves the current user's state. Everything is written before the first yield, because callers
    // start this and switch to another user on the next line.
    public IEnumerator SetUserData (bool isScoreDataChanged) {
        SaveSession ();
        SetTime (UserKey ("LastLifeRefillTime"), lastLifeRefillTime);
        savedLifeRefillTime = lastLifeRefillTime;
        SetTime (UserKey ("UnlimitedLivesEndTime"), unlimitedLivesEndTime);
        if (isScoreDataChanged) {
            savedStars = CurrentStars;
            Debug.Log ("User score data saved: " + CurrentStars + " stars");
        }
        PlayerPrefs.Save ();
        yield break;
    }

    // Recounts the stars after a level result; true when the total differs from the last score save.
    public bool CalculateUserScoreData () {
        CalculateCurrentStars ();
        return CurrentStars != savedStars;
    }

    public void CalculateCurrentStars () {
        CurrentStars = 0;
        for (int i = 1; i <= totalLevelCount; i++) {
            CurrentStars += PlayerPrefs.GetInt ("IsLevel" + i + "Completed");
        }
    }

    // One life comes back every lifeRefillSeconds until MaxLife; the timer starts when a life is
    // lost and its start is saved, so time away from the game counts too.
    public void CheckRemainingLife () {
        DateTime now = DateTime.UtcNow;
        if (CurrentLife >= MaxLife) {
            lastLifeRefillTime = now;
            remaininTimeToIncreaseLife = 0;
            return;
        }

        int gainedLives = (int) ((now - lastLifeRefillTime).TotalSeconds / lifeRefillSeconds);
        if (gainedLives > 0) {
            CurrentLife = Mathf.Min (MaxLife, CurrentLife + gainedLives);
            lastLifeRefillTime = lastLifeRefillTime.AddSeconds (gainedLives * lifeRefillSeconds);
        }

        if (lastLifeRefillTime != savedLifeRefillTime) {
            SetTime (UserKey ("LastLifeRefillTime"), lastLifeRefillTime);
            savedLifeRefillTime = lastLifeRefillTime;
        }

        if (CurrentLife >= MaxLife) {
            remaininTimeToIncreaseLife = 0;
        }
        else {
            remaininTimeToIncreaseLife = lifeRefillSeconds - (int) (now - lastLifeRefillTime).TotalSeconds;
        }
    }

    public void SetTemporaryUnlimitedLivesTime () {
        unlimitedLivesEndTime = DateTime.UtcNow.AddSeconds (temporaryUnlimitedLivesSeconds);
        SetTime (UserKey ("UnlimitedLivesEndTime"), unlimitedLivesEndTime);
    }

    public bool CheckIfTemporaryUnlimitedLivesPuchased () {
        return DateTime.UtcNow < unlimitedLivesEndTime;
    }

    // True on the first check of a new day, for the current user.
    public bool DayCheckForGift () {
        return DayCheck (UserKey ("LastGiftDay"));
    }

    // True on the first check of a new day, until the player has rated the game.
    public bool DayCheckForRateUs () {
        if (PlayerPrefs.GetInt (GameConstantPlayerPrefs.ISRATED.ToString ()) == 1) {
            return false;
        }
        return DayCheck ("LastRateUsDay");
    }

    // No notification service here: the time the lives will be full is only logged.
    public void CalculateNotificationTimeAndScheduleIt () {
        if (CurrentLife >= MaxLife || isUnlimitedLivesPurchased) {
            return;
        }
        DateTime livesFullTime = lastLifeRefillTime.AddSeconds ((MaxLife - CurrentLife) * lifeRefillSeconds);
        Debug.Log ("Lives full notification at " + livesFullTime.ToLocalTime ().ToString ("yyyy-MM-dd HH:mm:ss"));
    }

    public string Md5Sum (string strToEncrypt) {
        byte[] bytes = new System.Text.UTF8Encoding ().GetBytes (strToEncrypt);
        byte[] hashBytes = System.Security.Cryptography.MD5.Create ().ComputeHash (bytes);

        string hashString = "";
        for (int i = 0; i < hashBytes.Length; i++) {
            hashString += hashBytes[i].ToString ("x2");
        }
        return hashString;
    }

    void SaveSession () {
        PlayerPrefs.SetString ("UserID", UserID);
        PlayerPrefs.SetString ("UserName", UserName);
        PlayerPrefs.SetString ("UserLocation", UserLocation);
        PlayerPrefs.SetString ("LocalUserEmail", LocalUserEmail);
        PlayerPrefs.SetString ("UserLoginType", UserLoginType);
    }

    bool DayCheck (string key) {
        string today = DateTime.Now.ToString ("yyyyMMdd");
        if (PlayerPrefs.GetString (key) == today) {
            return false;
        }
        PlayerPrefs.SetString (key, today);
        return true;
    }

    string UserKey (string key) {
        return key + UserID;
    }

    DateTime GetTime (string key, DateTime defaultTime) {
        if (!PlayerPrefs.HasKey (key)) {
            return defaultTime;
        }
        return DateTime.FromBinary (long.Parse (PlayerPrefs.GetString (key)));
    }

    void SetTime (string key, DateTime time) {
        PlayerPrefs.SetString (key, time.ToBinary ().ToString ());
    }
}

public enum LoginType
{
    FACEBOOK,
    LOCAL,
    NONE
}

// PlayerPrefs keys of a player who is not signed in (their endless scores stay on the device).
public enum NOTCONNECTEDUSERPREFS
{
    ENDLESSLEVELSCORE
}

// PlayerPrefs keys the game's scripts read and write themselves.
public enum GameConstantPlayerPrefs
{
    ISGEMCOLLECTEDATLEVEL,
    LASTLYENTEREDLEVEL,
    ISRATED
}
