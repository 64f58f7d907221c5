using UnityEngine;

public class HelperCircleRotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns five degrees clockwise per frame, so the speed follows the frame rate.
        transform.Rotate(new Vector3(0, 0, -5));
    }
}
