/*
 * When a ball hits this button, it frees the linked chain body, hides its own sprite, plays the
 * unlock particles and removes itself one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LockedAreaButton : MonoBehaviour
{
	public Rigidbody2D connectedChain;
	public ParticleSystem unlockedEffect;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag.Equals("Ball")) {
			StartCoroutine(UnlockProcess());
		}
	}
	IEnumerator UnlockProcess() {
		// Clearing the constraints and disabling any hinge or distance joint lets the chain move
		// under physics; with no chain set, only the hide and effect steps run.
		if (connectedChain!=null) {
			connectedChain.constraints = RigidbodyConstraints2D.None;
			if (connectedChain.GetComponent<HingeJoint2D>()!=null) {
				connectedChain.GetComponent<HingeJoint2D>().enabled = false;
			}
			if (connectedChain.GetComponent<DistanceJoint2D>() != null) {
				connectedChain.GetComponent<DistanceJoint2D>().enabled = false;
			}
		}
		gameObject.GetComponent<SpriteRenderer>().enabled=false;
		unlockedEffect.Play();
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}
}
