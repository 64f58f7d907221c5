/*
 * Orbits its object around parentBrick's position, about its own forward axis, at a random 2 to 6
 * degrees per frame chosen once in Start.
 */
using UnityEngine;

public class SatelliteBrick : MonoBehaviour
{
    public GameObject parentBrick;
    private float satelliteRotationSpeed;
    // Start is called before the first frame update
    void Start()
    {
        satelliteRotationSpeed = UnityEngine.Random.Range(2f, 6f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(parentBrick.transform.position, this.transform.forward, satelliteRotationSpeed);
    }
}
