using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drives the shared gravity direction on the player controller: while active, every ball gets a
/// constant force each physics step, and a ball touch arms it for five seconds.
/// </summary>
public class GravitySwitch : MonoBehaviour
{

	public SpriteRenderer thisImage;
	public BoxCollider2D currentCollider;

	//Boolean that checks if the object is going to generate gravity on random direction or not?
	public bool isRandomGravity = true;
	//On the case which isRandomGravity is false, current direction of the gravity switch
	public GravityType constantGravity = GravityType.DOWN;
	//Next gravity which be could be assigned.
	public GravityType nextGravity = GravityType.NONE;
	//Current gravity power
	private float gravityConstant = 9.80f * 1;

	private Vector3 initialPos;
	private bool isGravityActive;
	private int randomGravity;
	private Vector2 currentForce;
	private IEnumerator currentForceCoroutine;

	// Use this for initialization
	void Start() {
		// The arrow bob runs for the object's lifetime; it moves the whole object, not only the
		// image.
		StartCoroutine(AnimateGravityArrows());
		if (isRandomGravity) {
			//Generating initial random gravity after 1 second.
			Invoke("ActivateRandomGravity", 1f);
		} else {
			//Rotating image for animation
			if (constantGravity==GravityType.LEFT) {
				thisImage.transform.eulerAngles= new Vector3(0f, 0f, 180f);
			} else if (constantGravity == GravityType.RIGHT) {
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 0f);
			} else if (constantGravity == GravityType.UP) {
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 90f);
			} else if (constantGravity == GravityType.DOWN) {
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 270f);
			}

			// A constant switch always hands the same direction to the player on each touch.
			nextGravity = constantGravity;
			
			Invoke("ActivateConstantGravity", 1f);
		}
	}

	// Called once per physics step, so the push per second is the same at any frame rate.
	void FixedUpdate() {
		if (GameManager.Instance.gameState==GameState.PLAYING && isGravityActive) {
			ExecuteGravity();
		}
		// Leaving the level removes the switch, which also stops its coroutines and tweens.
		if (GameManager.Instance.isGameFinished) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The direction comes from the player controller, not from this switch, so all active switches
	/// push the same way.
	/// </summary>
	void ExecuteGravity() {
		switch (GameManager.Instance.playerController.currentGravity) {
			case GravityType.LEFT:
				currentForce = new Vector2(-gravityConstant, 0);
				break;

			case GravityType.RIGHT:
				currentForce = new Vector2(gravityConstant, 0);
				break;

			case GravityType.UP:
				currentForce = new Vector2(0, gravityConstant);
				break;

			case GravityType.DOWN:
				currentForce = new Vector2(0, -gravityConstant);
				break;
		}
		// The slow-down bonus cuts the force to a quarter, 9.8 becomes 2.45.
		if (GameManager.Instance.bonusManager.isSlowDownBonusActive) {
			currentForce = currentForce / 4f;
		}
		// NONE leaves the force from the last direction in place, so the push is skipped instead.
		if (GameManager.Instance.playerController.currentGravity!=GravityType.NONE) {
			foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Ball")) {
				ball.GetComponent<Rigidbody2D>().AddForce(currentForce);
			}
		}
	}
	private void OnCollisionEnter2D(Collision2D collision) {
		// Only a ball starts the timer, and a running timer is never restarted since
		// isGravityActive blocks new touches.
		if (collision.gameObject.tag.Equals("Ball") && !isGravityActive) {
			if (currentForceCoroutine!=null) {
				StopCoroutine(currentForceCoroutine);
			}
			currentForceCoroutine = ExecuteGravityForSeconds(5f);
			StartCoroutine(currentForceCoroutine);
		}
	}
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.gameObject.tag.Equals("Ball") && !isGravityActive) {
			if (currentForceCoroutine != null) {
				StopCoroutine(currentForceCoroutine);
			}
			currentForceCoroutine = ExecuteGravityForSeconds(5f);
			StartCoroutine(currentForceCoroutine);
		}
	}

	/// <summary>
	/// Generates random gravity's initial direction.
	/// </summary>
	void ActivateRandomGravity() {
		// The integer overload excludes the upper bound, so this yields 0 to 3.
		randomGravity = Random.Range(0, 4);
		thisImage.enabled = true;
		switch (randomGravity) {
			case 0:
				nextGravity = GravityType.LEFT;
				//Rotating image for animation
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 180f);
				break;

			case 1:
				nextGravity = GravityType.RIGHT;
				//Rotating image for animation
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 0f);
				break;

			case 2:
				nextGravity = GravityType.UP;
				//Rotating image for animation
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 90f);
				break;

			case 3:
				nextGravity = GravityType.DOWN;
				//Rotating image for animation
				thisImage.transform.eulerAngles = new Vector3(0f, 0f, 270f);
				break;
		}
	}
	void ActivateConstantGravity() {
		thisImage.enabled = true;
		GameManager.Instance.playerController.currentGravity = constantGravity;
	}

	/// <summary>
	/// Executes current gravity for given time.
	/// </summary>
	/// <param name="time"></param>
	/// <returns></returns>
	IEnumerator ExecuteGravityForSeconds(float time) {
		if (isRandomGravity) {
			//Rotating image for animation
			thisImage.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		// The chosen direction takes effect only on touch; before that the image only shows it.
		GameManager.Instance.playerController.currentGravity = nextGravity;
		isGravityActive = true;
		thisImage.enabled = false;
		// Hiding the image and collider keeps balls from retriggering the switch during the five
		// seconds.
		currentCollider.enabled = false;
		//Applying the force in given time for certain times per second.
		yield return new WaitForSeconds(time);
		isGravityActive = false;
		currentCollider.enabled = true;

		// Gravity is cleared globally, which also ends the push of any other switch still active.
		GameManager.Instance.playerController.currentGravity = GravityType.NONE;

		if (isRandomGravity) {
			//After some time generating new random gravity
			ActivateRandomGravity();
		} else {
			//After some time restoring the constant gravity
			ActivateConstantGravity();
		}
	}
	IEnumerator AnimateGravityArrows() {
		initialPos = transform.localPosition;
		float animTime = 0.5f;
		while (true) {
				// Each leg lasts exactly as long as the wait, so the next tween starts as the
				// previous one ends.
				transform.DOLocalMove(initialPos+transform.right/2, animTime).SetEase(Ease.InOutQuad);			
				yield return new WaitForSeconds(animTime);
				transform.DOLocalMove(initialPos, animTime).SetEase(Ease.InOutQuad);			
				yield return new WaitForSeconds(animTime);
		}
	}
}
