/*
 * Spins the object about its z axis by rotationSpeed degrees each frame. When enabled, separate
 * timers reverse the direction or pick a new speed at random intervals.
 */
using UnityEngine;

public class FanRotate : MonoBehaviour
{
    public bool isRandomRotation = false;
    public bool isRandomSpeed = false;

    public float rotationSpeed = 0.5f;    

    private float randomRotateChangeTimer = 0;
    private float randomRotateChangeTime;
    private float randomSpeedChangeTimer = 0;
    private float randomSpeedChangeTime;

    private float firstSpeed;
    // Start is called before the first frame update
    void Start()
    {
        if (isRandomRotation)
        {
            // The integer overload gives a whole number of seconds from 1 to 9.
            randomRotateChangeTime = Random.Range(1, 10);
        }
        if (isRandomSpeed)
        {
            firstSpeed = rotationSpeed;
            randomSpeedChangeTime = Random.Range(1, 10);
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, rotationSpeed));
        if (isRandomRotation)
        {
            randomRotateChangeTimer += Time.deltaTime;
            if(randomRotateChangeTimer >= randomRotateChangeTime)
            {
                randomRotateChangeTime = Random.Range(1, 10);
                randomRotateChangeTimer = 0;
                rotationSpeed *= -1;
            }
        }
        if (isRandomSpeed)
        {
            randomSpeedChangeTimer += Time.deltaTime;
            if (randomSpeedChangeTimer >= randomSpeedChangeTime)
            {
                randomSpeedChangeTime = Random.Range(1, 10);
                randomSpeedChangeTimer = 0;
                // The new speed is drawn from a tenth to ten times the starting speed, e.g. 0.05
                // to 5 for 0.5. It takes firstSpeed's sign, so it replaces any earlier reversal
                // from the rotation timer.
                rotationSpeed = Random.Range(firstSpeed/10, firstSpeed * 10);
            }
        }
    }
}
