using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class MeteorStorm : MonoBehaviour
{
	//Single meteor object that game will generate randomly
	public GameObject singleMeteor;
	//Minimum time between generation of meteor group
	public float minSpawningFreq = 3f;
	//Maximum time between generation of meteor group
	public float maxSpawningFreq = 6f;
	//Total meteor count that be generated.
	public int meteorCount = 20;

	//Randomly changing frequency value between generation of each meteor group.
	private float spawningFreq;
	//According to this boolean, it will be generate meteors from right or leftish.
	private bool isSpawningToLeft;
	private int randomDirection;
	private GameObject createdRock;
	private Rigidbody2D currentMeteorRigidbody;

	// Start is called before the first frame update
	void Start() {
		// The first storm's side is chosen before spawning begins.
		GenerateMeteorDirection();
		StartCoroutine(BeginSpawningRocks());
	}

	// Update is called once per frame
	void Update() {
	}
	/// <summary>
	/// Spawns meteors in some time within determined random intervals. Meteors are generated from right or leftside.
	/// </summary>
	/// <returns></returns>
	IEnumerator BeginSpawningRocks() {
		// The wait is drawn once per storm, between the min and max in seconds.
		spawningFreq = Random.Range(minSpawningFreq, maxSpawningFreq);
		while (true) {
			yield return new WaitForSeconds(spawningFreq);
			// When time is not counting, the loop waits again with the same interval and spawns
			// nothing.
			if (GameManager.Instance.isCountingTime) {
				if (isSpawningToLeft) {
					for (int i = 0; i < meteorCount; i++) {
						// Rocks spawn along the top edge, over x from 0 to twice screenRightPoint,
						// and drift left.
						createdRock = Instantiate(singleMeteor, new Vector3(Random.Range(0, GameManager.Instance.screenRightPoint * 2), GameManager.Instance.screenTopPoint, 0), Quaternion.identity, transform);
						currentMeteorRigidbody = createdRock.GetComponent<Rigidbody2D>();
						currentMeteorRigidbody.velocity = new Vector2(Random.Range(-2f, -1f), Random.Range(-2f, -4f));
						currentMeteorRigidbody.AddTorque(Random.Range(-1000, 1000f));
						// The meteors are spaced 0.35 s apart, so twenty of them take seven
						// seconds.
						yield return new WaitForSeconds(0.35f);
					}
				} else {
					for (int i = 0; i < meteorCount; i++) {
						// The mirror case spawns over x from minus twice screenRightPoint to 0 and
						// drifts right.
						createdRock = Instantiate(singleMeteor, new Vector3(Random.Range(GameManager.Instance.screenRightPoint * -2, 0), GameManager.Instance.screenTopPoint, 0), Quaternion.identity, transform);
						currentMeteorRigidbody = createdRock.GetComponent<Rigidbody2D>();
						currentMeteorRigidbody.velocity = new Vector2(Random.Range(1f, 2f), Random.Range(-2f, -4f));
						currentMeteorRigidbody.AddTorque(Random.Range(-1000, 1000f));
						yield return new WaitForSeconds(0.35f);
					}
				}
				//After some time generating new storm
				GenerateMeteorDirection();
				spawningFreq = Random.Range(minSpawningFreq, maxSpawningFreq);
			}
		}
	}
	void GenerateMeteorDirection() {
		// The integer range excludes 2, so each side has an even chance.
		randomDirection = Random.Range(0, 2);
		if (randomDirection == 0) {
			isSpawningToLeft = true;
		} else {
			isSpawningToLeft = false;
		}
	}
}
