using UnityEngine;

// Measures the finger's vertical drag on the level map. touchAxisY is the last frame's movement in
// world units, negated so that it is the way the camera should go: dragging the map up gives a
// negative value. Lifting the finger keeps the last value, which SelectLevelManager reads on
// release as the fling; holding the finger still sets it to 0.
public class TouchCamera : MonoBehaviour
{
    public float touchAxisY;

    private Vector3 prevMousePos;

    void Update()
    {
        // One screen height is two orthographic sizes in world units.
        float unitsPerPixel = Camera.main.orthographicSize * 2f / Screen.height;

        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Moved)
            {
                touchAxisY = -touch.deltaPosition.y * unitsPerPixel;
            }
            else if (touch.phase == TouchPhase.Stationary)
            {
                touchAxisY = 0f;
            }
        }
        else
        {
            if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
            {
                touchAxisY = -(Input.mousePosition.y - prevMousePos.y) * unitsPerPixel;
            }
            prevMousePos = Input.mousePosition;
        }
    }
}
