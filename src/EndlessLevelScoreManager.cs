/*
 * Shows the live endless-level score each frame and loads the player's best score once at start.
 * With no login the best score comes from PlayerPrefs. Otherwise a coroutine posts a form with a
 * digest to the score URL and reads the best score from the tab-separated reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndlessLevelScoreManager : MonoBehaviour
{

    public Text scoreText, bestScoreText;

    private int intTryScore;

    private float floatTryScore;

    private string userScore;

    private string levelToPostScore;

    void Start()
    {
        // The key is plain concatenation, so level 3 gives "Level03" and level 12 gives
        // "Level012"; level 0 or below uses "Level0".
        if (GameManager.Instance.endlessLevelLevel <= 0)
            levelToPostScore = "Level0";
        else
            levelToPostScore = "Level0" + GameManager.Instance.endlessLevelLevel.ToString();
        StartCoroutine(GetUsercurrentScore(levelToPostScore));
    }

    void Update()
    {
        scoreText.text = GameManager.Instance.obstacleManager.endlessLevelScore.ToString();
    }

    IEnumerator GetUsercurrentScore(string levelName)
    {
        Debug.Log("Endless Level Getting Scores From: " + levelName);
        if (GameConstants.Instance.currentLoginType == LoginType.NONE)
        {
            // The PlayerPrefs key follows the same rule: the bare ENDLESSLEVELSCORE name for level
            // 0 or below, with the level number appended otherwise. An absent key reads as 0.
            if (GameManager.Instance.endlessLevelLevel <= 0)
                userScore = PlayerPrefs.GetInt(NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString()).ToString();
            else
                userScore = PlayerPrefs.GetInt(NOTCONNECTEDUSERPREFS.ENDLESSLEVELSCORE.ToString() + GameManager.Instance.endlessLevelLevel.ToString()).ToString();
            bestScoreText.text = userScore;
        }
        else
        {
            // The digest input is user ID, level name and secret key concatenated in that order;
            // any change to the order or parts changes the hash sent.
            string scoreHash = GameConstants.Instance.Md5Sum(GameConstants.Instance.UserID + levelName + GameConstants.Instance.secretKey);

            WWWForm form = new WWWForm();
            form.AddField("name", GameConstants.Instance.UserID);
            form.AddField("levelname", levelToPostScore);
            form.AddField("userType", GameConstants.Instance.currentLoginType.ToString());
            if (GameManager.Instance.isBonusLevel || GameManager.Instance.isEndlessLevel)
                form.AddField("isBonus", true.ToString());
            else
                form.AddField("isBonus", false.ToString());
            form.AddField("hash", scoreHash);

            WWW getSingleScoresWWW = new WWW(GameConstants.Instance.getSingleScoreURL, form);
            yield return getSingleScoresWWW;

            if (getSingleScoresWWW.error == null)
            {
                getSingleScoresWWW.text.Replace("\n\n", "\n");
                // Each line of the reply is split on tabs. Empty lines are skipped, and only lines
                // with at least four fields are read, taking the fourth field as the score.
                string[] lines = getSingleScoresWWW.text.Split("\n"[0]);

                foreach (string line in lines)
                {
                    Debug.Log(line);

                    string[] splitString = line.Split("\t"[0]);

                    if (!splitString[0].Equals(string.Empty))
                    {
                        if (splitString.Length > 3)
                        {
                            // Integer or decimal text is accepted and a value of zero or less is
                            // shown as "0". When several lines qualify, the last one sets the
                            // displayed best.
                            if (int.TryParse(splitString[3], out intTryScore) || float.TryParse(splitString[3], out floatTryScore))
                            {
                                if (!splitString[3].Equals(string.Empty))
                                {
                                    if (float.Parse(splitString[3]) > 0)
                                        userScore = splitString[3];
                                    else
                                        userScore = "0";
                                    bestScoreText.text = userScore;
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // On a request error the best score text is left as it was.
                userScore = "0";
                Debug.Log("There was an error getting Single scores: " + getSingleScoresWWW.error);
            }
        }
    }
}
