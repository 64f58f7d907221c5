/*
 * Once in Start, replaces the startup string of a UI Text, or of a TextMesh if there is no Text,
 * with its translation. LanguageLocalization.Instance must already be set by then.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedTextSetter : MonoBehaviour
{
    private Text thisText;
    private TextMesh thisTextMesh;
    void Start()
    {
        if(GetComponent<Text>())
        {
            thisText = GetComponent<Text>();
            thisText.text = LanguageLocalization.Instance.ConvertText(thisText.text);
        }
        else if(GetComponent<TextMesh>())
        {
            thisTextMesh = GetComponent<TextMesh>();
            thisTextMesh.text = LanguageLocalization.Instance.ConvertText(thisTextMesh.text);
        }
    }
}
