/*
 * Loads a translation table for the device language once and answers lookups from it. The first
 * instance becomes the static Instance. During Awake it picks a text resource by
 * Application.systemLanguage, splits it into lines, and splits each line into a key and a value on
 * ';'. ConvertText then swaps a source string for its translation and falls back to the string
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageLocalization : MonoBehaviour
{

    public static LanguageLocalization Instance;
    public Dictionary<string, string> langDictionary = new Dictionary<string, string>();

    private TextAsset langFile;
    private string[] fileLines;
    private string[] singleLineElements;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Initialize();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public string ConvertText(string text)
    {
        string value;
        // Reads through the static Instance, so every caller shares the first instance's table.
        // Example: a line "Start;Begin" makes ConvertText("Start") return "Begin", and an unknown
        // key comes back unchanged.
        if (Instance.langDictionary.TryGetValue(text, out value))
        {
            return value;
        }
        return text;

    }

    void Initialize()
    {
        string systemLanguage = Application.systemLanguage.ToString();

        // Matches on the enum value's name. Chinese and any language without a case load the ENG
        // resource.
        switch (systemLanguage)
        {
            case "English":
                Debug.Log("System Language English");
                langFile = Resources.Load("Languages/ENG") as TextAsset;
                break;
            case "German":
                Debug.Log("System Language German");
                langFile = Resources.Load("Languages/DE") as TextAsset;
                break;
            case "Spanish":
                Debug.Log("System Language Spanish");
                langFile = Resources.Load("Languages/ES") as TextAsset;
                break;
            case "French":
                Debug.Log("System Language French");
                langFile = Resources.Load("Languages/FR") as TextAsset;
                break;
            case "Turkish":
                Debug.Log("System Language Turkish");
                langFile = Resources.Load("Languages/TR") as TextAsset;
                break;
            case "Chinese":
                Debug.Log("System Language Chinese");
                langFile = Resources.Load("Languages/ENG") as TextAsset;
                break;
            case "Russian":
                Debug.Log("System Language Russian");
                langFile = Resources.Load("Languages/RU") as TextAsset;
                break;
            default:
                Debug.Log("System Language Default");
                langFile = Resources.Load("Languages/ENG") as TextAsset;
                break;


        }

        // The expression "\n"[0] is the newline char, so Split(char) cuts the text at each line
        // break.
        fileLines = langFile.text.Split("\n"[0]);

        foreach (string line in fileLines)
        {
            singleLineElements = line.Split(";"[0]);
            // Lines with no separator, or with more than one ';', are skipped. Add throws on a
            // repeated key, so each key must appear only once in the resource.
            if (singleLineElements.Length == 2)
            {
                langDictionary.Add(singleLineElements[0], singleLineElements[1]);

            }
        }

    }
}
