/*
 * Shows the current gem count from GameConstants, rewritten every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentGemPanel : MonoBehaviour {

    public Text currentGemText;

    private void Update()
    {
        currentGemText.text = GameConstants.Instance.CurrentGem.ToString();
    }
}
