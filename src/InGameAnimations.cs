using UnityEngine;

/// <summary>
/// Holds scene references for animators and a spawn particle; it has no behaviour of its own.
/// </summary>
public class InGameAnimations : MonoBehaviour {
	public Animator armSkateAnim;
	public Animator armGameWonAnim;
	public Animator armStartingAnim;
	public GameObject armSpawningParticle;
	// Start is called before the first frame update
	void Start() {

	}

	// Update is called once per frame
	void Update() {

	}
}
