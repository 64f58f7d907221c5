/*
 * An empty Unity component that adds no fields or behavior.
 */
using UnityEngine;

public class Act1Boss : MonoBehaviour {
}
