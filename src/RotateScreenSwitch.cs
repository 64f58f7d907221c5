/*
 * Flips the main camera 180 degrees around z each time a ball touches the switch, tracks the state
 * in the player controller's isScreenRotated flag, and resets the camera once the game is
 * finished.
 */
using UnityEngine;
using DG.Tweening;

public class RotateScreenSwitch : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // This runs every frame once the game is finished, so the camera stays upright after a
        // flipped level ends.
        if (GameManager.Instance.isGameFinished) {
			Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
    }
	private void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.tag.Equals("Ball")) {
			if (GameManager.Instance.playerController.isScreenRotated) {
				GameManager.Instance.playerController.isScreenRotated = false;
				Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			} else {
				GameManager.Instance.playerController.isScreenRotated = true;
				Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 180f);
			}
		}
	}
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.tag.Equals("Ball")) {
			// Finishing any running punch first keeps a new punch from stacking on a partly
			// rotated switch.
			transform.DOComplete();
			ShakeRotation();
			if (GameManager.Instance.playerController.isScreenRotated) {
				GameManager.Instance.playerController.isScreenRotated = false;
				Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			} else {
				GameManager.Instance.playerController.isScreenRotated = true;
				Camera.main.transform.eulerAngles = new Vector3(0f, 0f, 180f);
			}
		}
	}
	void ShakeRotation() {
		transform.DOPunchRotation(new Vector3(0, 0, 180), 1f, 10, 1);
	}
}
