/*
 * Toggles the player controller's reverse-control flag whenever a ball touches the switch, by
 * collision or trigger; the trigger path also punches the switch sideways.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ReverseControlSwitch : MonoBehaviour
{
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
			// Each hit flips the flag, so a second hit restores normal controls.
			if (GameManager.Instance.playerController.isReverseControl) {
				GameManager.Instance.playerController.isReverseControl = false;
			} else {
				GameManager.Instance.playerController.isReverseControl = true;
			}
		}
	}
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.tag.Equals("Ball")) {
			// Completing running tweens first snaps the switch to its end position, so repeated
			// hits don't stack punch offsets.
			transform.DOComplete();
			ShakePosition();
			
			if (GameManager.Instance.playerController.isReverseControl) {
				GameManager.Instance.playerController.isReverseControl = false;
			} else {
				GameManager.Instance.playerController.isReverseControl = true;
			}
		}
	}
	IEnumerator AnimateImage() {
		while (true) {
			transform.DOShakeRotation(1f, 10f, 2, 90f);
			transform.DOShakeScale(1f, .035f, 1);
			yield return new WaitForSeconds(1);
		}
	}
	void ShakePosition() {
		// The punch moves a fifth of a unit to the right and springs back over 0.3 seconds.
		transform.DOPunchPosition(Vector3.right/5, .3f);
	}
}
