/*
 * Swaps the first universe for the second behind a blackout fade. When the shared obstacle manager
 * reports its obstacles finished, the first universe object is shown. A portal then calls
 * ChangeUniverse, which stores each ball's velocity and stops the ball. Update fades the blackout
 * in, replaces the first universe's obstacles with the second's, fades back out, and then restores
 * the balls.
 */
using UnityEngine;
using DG.Tweening;

public class ParallelUniverse : MonoBehaviour
{
	//When ball collides with UniversePortal, the current universe displays is the given universe;
	public GameObject universe1;
	//Obstacle managers of each parallel universe.
	public ObstacleManager universe1Obstacles;
	public ObstacleManager universe2Obstacles;
	//Miscs associated with universes (Saturn for instance, different bgs)
	public GameObject universe1Miscs;
	public GameObject universe2Miscs;
	//Renderer of the blackout sprite which fades while universe changes.
	public SpriteRenderer blackoutRenderer;

	private Color color;
	private bool isFadingOut;
	private bool isFadingIn;
	private float animTime;
	private GameObject[] currentBalls;
	private Vector2[] currentBallVelocitys;
	private BallController currBallController;

	// Start is called before the first frame update
	void Start() {
		if (universe1Miscs!=null) {
			universe1Miscs.SetActive(true);
		}
		if (universe2Miscs!=null) {
			universe2Miscs.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update() {
		CheckUniverseConditions();
		if (isFadingIn) {
			animTime += Time.deltaTime;
			// animTime counts seconds and Lerp clamps it to 0..1, so each fade lasts one second;
			// after 0.5 s, for example, alpha is 0.5.
			color.a = Mathf.Lerp(0, 1, animTime);
			blackoutRenderer.color = color;
			if (color.a >= 1f) {
				isFadingIn = false;
				animTime = 0f;
				universe1.SetActive(false);
				Destroy(universe1Obstacles.gameObject);
				if (universe2Miscs != null) {
					universe2Miscs.SetActive(true);
				}
				// The second universe's obstacles are placed at the world origin before being
				// shown.
				universe2Obstacles.transform.position = new Vector3(0f, 0f, 0f);
				universe2Obstacles.gameObject.SetActive(true);

				color = blackoutRenderer.color;
				isFadingOut = true;
			}
		}
		if (isFadingOut) {
			animTime += Time.deltaTime;
			color.a = Mathf.Lerp(1, 0, animTime);
			blackoutRenderer.color = color;
			if (color.a <= 0) {
				Destroy(universe1.transform.parent.gameObject);
				isFadingOut = false;
				animTime = 0f;
				// Velocities are restored by index, so this relies on currentBalls and
				// currentBallVelocitys from ChangeUniverse still lining up; balls destroyed in the
				// meantime are skipped.
				for (int i = 0; i < currentBalls.Length; i++) {
					if (currentBalls[i]!=null) {
						currentBalls[i].GetComponent<BallController>().DisplayBall(true, true);
						currentBalls[i].GetComponent<BallController>().ballRigidbody.velocity = currentBallVelocitys[i];
					}
				}
			}
		}
	}
	public void ChangeUniverse(GameObject currUniverse) {
		Destroy(universe1Miscs);
		currentBalls = GameObject.FindGameObjectsWithTag("Ball");
		// The array is sized to the balls found at this moment, with one saved velocity per ball.
		currentBallVelocitys = new Vector2[currentBalls.Length];
		for (int i = 0; i < currentBalls.Length; i++) {
			currBallController = currentBalls[i].GetComponent<BallController>();
			currentBallVelocitys[i] = currBallController.ballRigidbody.velocity;
			currBallController.DisplayBall(true, false);
			currBallController.StopBall();
		}
		color = blackoutRenderer.color;
		isFadingIn = true;
	}
	void CheckUniverseConditions() {
		// The reference check makes this switch run only once, because afterwards the global
		// manager already points at the second universe's obstacles.
		if (GameManager.Instance.obstacleManager.isObstaclesFinished && GameManager.Instance.obstacleManager != universe2Obstacles) {
			GameManager.Instance.obstacleManager = universe2Obstacles;
			universe1.SetActive(true) ;
		}
	}
}
