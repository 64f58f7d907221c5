/*
 * Shows a countdown to a date fetched from a web endpoint. The countdown texts stay hidden until
 * the request succeeds, and a failed request leaves them hidden. On success the response is parsed
 * as a date, and a coroutine refreshes the texts each second until that moment passes, then hides
 * them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RemTimeToUpdate : MonoBehaviour
{
    public List<TextMesh> texts;
    string date;
    TimeSpan remainingtime;
    DateTime nextUpdateTime;
    string nextUpdateURL = "http://www.updates-host.example/Arm/ArmadilloNextUpdate.php";
    int remYear, remMonth, remWeek, remDay;
    bool isUpdateTimeReached;
    // Use this for initialization
    void Start()
    {
        EnableTimeTexts(false);
        StartCoroutine(GetNextUpdateTime());
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator GetNextUpdateTime()
    {

        WWW www = new WWW(nextUpdateURL);
        yield return www;

        if (www.error == null)
        {
            EnableTimeTexts(true);
            date = www.text;
            string format = "ddMMyyyy";
            // The body must be a two-digit day, a two-digit month and a four-digit year with
            // nothing else. ParseExact throws a FormatException otherwise, and the result is
            // midnight at the start of that day.
            nextUpdateTime = DateTime.ParseExact(date, format, null);
            StartCoroutine(ChangeRemTime());
        }
        else
            EnableTimeTexts(false);
        www.Dispose();



    }

    IEnumerator ChangeRemTime()
    {
        while (true)
        {
            GetRemainingTime();
            if (isUpdateTimeReached)
            {
                break;
            }
            yield return new WaitForSeconds(1f);

        }
    }

    void EnableTimeTexts(bool isEnable)
    {
        foreach (var item in texts)
        {
            item.gameObject.SetActive(isEnable);
        }
    }

    void GetRemainingTime()
    {
        // The parsed time carries no time zone and is compared with the current UTC time, so the
        // countdown ends at midnight UTC of that day.
        remainingtime = nextUpdateTime -
                       DateTime.Now.ToUniversalTime();

        if (remainingtime.TotalSeconds <= 0)
        {
            isUpdateTimeReached = true;
            EnableTimeTexts(false);
            return;
        }

        // Days are split using 360-day years and 30-day months. For example, 400 days gives 1
        // year, the remaining 40 give 1 month, the remaining 10 give 1 week, and 3 days are left.
        remYear = (int)(remainingtime.Days / 360f);
        remMonth = (int)((remainingtime.Days % 360) / 30f);
        remWeek = (int)(((remainingtime.Days % 360) % 30) / 7f);
        remDay = ((remainingtime.Days % 360) % 30) % 7;

        // The list needs at least six entries, filled in order with month, week, day, hour, minute
        // and second.
        texts[0].text = LanguageLocalization.Instance.ConvertText("Month") + "\n" + remMonth;
        texts[1].text = LanguageLocalization.Instance.ConvertText("Week") + "\n" + remWeek;
        texts[2].text = LanguageLocalization.Instance.ConvertText("Day") + "\n" + remDay;
        texts[3].text = LanguageLocalization.Instance.ConvertText("Hour") + "\n" + remainingtime.Hours;
        texts[4].text = LanguageLocalization.Instance.ConvertText("Minute") + "\n" + remainingtime.Minutes;
        texts[5].text = LanguageLocalization.Instance.ConvertText("Second") + "\n" + remainingtime.Seconds;
    }
}
