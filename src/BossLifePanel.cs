using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to the boss picture and its life bar for other scripts.
/// </summary>
public class BossLifePanel : MonoBehaviour {

    public Image bossImage, bossLifeBar;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
