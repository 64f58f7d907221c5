/*
 * A Unity component whose Start and Update callbacks do nothing.
 */
using UnityEngine;
using DG.Tweening;
public class Act2Boss : MonoBehaviour {
	
	void Start () {
	}
	void Update () {	
	}
}
