using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LaserBeam : MonoBehaviour {
	public SpriteRenderer sR;
	//Boolean for checking if laser is switching on time to time.
	public bool isLaserSwitching = true;
	//Boolean to check if the laser is active or closed.
	public bool laserOn = true;
	//The child of this object. Can be opened and closed for switching.
	public GameObject laser;
	//How much time the laser is active?
	public float laserActiveTime = 6f;
	//How much time laser is closed?
	public float laserDeactiveTime = 2f;

	//Boolean to check if the laser is going to rotate?
	public bool isLaserRotating;
	//How much the laser rotates in radius(in degrees)
	public float laserRotatingRadius = 180f;
	//How many seconds needed to complete half-width rotating.(must be full div. with 4)
	public float laserRotatingSpeed = 4f;

	//How many units next this game object, laser will reach.
	[Range(1.5f, 4f)]
	public float laserDistance = 2.5f;

	private float laserTextureWidth;
	private RaycastHit2D hit;
	private Ray2D ray;
	private float hitDistance;
	private Vector3 laserStartingScale;
	private float laserStartingRotation;
	private float parentScale;

	// The starting angle is read here, as OnEnable's first sweep runs before Start.
	void Awake() {
		laserStartingRotation = transform.localEulerAngles.z;
	}
	// Start is called before the first frame update
	void Start() {
		parentScale = transform.localScale.x;
		laserStartingScale = laser.transform.localScale;
		laserTextureWidth = sR.sprite.bounds.size.x;
		// Stretches the laser child so its world length equals laserDistance: with a sprite 0.5
		// wide and a parent scale of 2, a distance of 2.5 gives an x scale of 2.5.
		laser.transform.localScale = new Vector3(laserDistance / laserTextureWidth / parentScale, laserStartingScale.y, laserStartingScale.z);
	}
	/// <summary>
	/// Coroutines start on each enable, and disabling the object stops them, so on and off cycles
	/// restart from the beginning of their timing, with the laser on.
	/// </summary>
	private void OnEnable() {
		if (isLaserSwitching) {
			laser.SetActive(true);
			laserOn = true;
			StartCoroutine(LaserSwitch());
		}
		if (isLaserRotating) {
			StartCoroutine(LaserRotate());
		}
	}
	//// Update is called once per frame
	void Update() {
	}
	IEnumerator LaserSwitch() {
		while (true) {
			// The laser starts on and stays on for laserActiveTime before the first switch off.
			yield return new WaitForSeconds(laserActiveTime);
			laser.SetActive(false);
			laserOn = false;
			yield return new WaitForSeconds(laserDeactiveTime);
			laser.SetActive(true);
			laserOn = true;
		}
	}
	/// <summary>
	/// One cycle swings to plus half the radius, back, to minus half, and back; each leg takes
	/// laserRotatingSpeed seconds, so a 180 radius sweeps from +90 to -90 around the start angle.
	/// </summary>
	IEnumerator LaserRotate() {
		while (true) {
			// Fast mode takes the shortest path, so a half radius over 180 turns the other way.
			transform.DORotate(new Vector3(0, 0, laserStartingRotation + (laserRotatingRadius / 2)), laserRotatingSpeed, RotateMode.Fast);
			yield return new WaitForSeconds(laserRotatingSpeed);
			transform.DORotate(new Vector3(0, 0, laserStartingRotation), laserRotatingSpeed, RotateMode.Fast);
			yield return new WaitForSeconds(laserRotatingSpeed);
			transform.DORotate(new Vector3(0, 0, laserStartingRotation - (laserRotatingRadius / 2)), laserRotatingSpeed, RotateMode.Fast);
			yield return new WaitForSeconds(laserRotatingSpeed);
			transform.DORotate(new Vector3(0, 0, laserStartingRotation), laserRotatingSpeed, RotateMode.Fast);
			yield return new WaitForSeconds(laserRotatingSpeed);
		}
	}
}
