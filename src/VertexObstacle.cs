/*
 * On enable, adds a Vortex effect to the main camera, centred on this obstacle. While GameManager
 * counts time, it winds the angle from minVortex toward maxVortex, or toward -maxVortex when
 * isVortexGoingUp is false, over totalAnimTime seconds. In the IDLE or LEVELFINISHED state it
 * eases the angle back to zero. Visibility follows the START and PLAYING panels, the object
 * destroys itself when the game finishes, and OnDisable removes the Vortex.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
public class VertexObstacle : MonoBehaviour
{
    public bool isVortexGoingUp = true;
    public float maxVortex = 720f, totalAnimTime = 180f;
    [Range(0f,0.5f)]
    public float vortexSize = 0.25f;
    float currentAnimTime, screenWidth, screenHeight,deavtivateTimer;
    public Vortex vortex;
    public float minVortex;
    public Shader vortexShader;
    // Called on each enable, since OnDisable takes the vortex off the camera
    void OnEnable()
    {
        screenHeight = 2.0f * Camera.main.orthographicSize;
        screenWidth = screenHeight * Camera.main.aspect;
        vortex = Camera.main.gameObject.AddComponent<Vortex>();
        vortex.shader = vortexShader;
        // Uses the same viewport mapping as the twirl obstacle: local position plus half the
        // screen size, divided by the screen size, gives 0 to 1 camera coordinates.
        vortex.center = new Vector2((this.gameObject.transform.localPosition.x + screenWidth / 2) / screenWidth,((this.gameObject.transform.localPosition.y + screenHeight/2) / screenHeight) );
        vortex.radius = new Vector2(vortexSize,vortexSize);
        vortex.angle = 0f;
    }
    // Update is called once per frame
    void Update()
    {
        // The Lerp factor grows by half the frame time and always starts from the already reduced
        // angle, so the angle shrinks faster than linear and reaches exactly 0 within 2 seconds.
        if ((GameManager.Instance.gameState == GameState.IDLE || GameManager.Instance.gameState == GameState.LEVELFINISHED) && vortex.angle != 0)
        {
            deavtivateTimer += Time.deltaTime / 2;
            vortex.angle = Mathf.Lerp(vortex.angle, 0, deavtivateTimer);
        }
        else
        {
            deavtivateTimer = 0f;
        }
        if (GameManager.Instance.isCountingTime)
        {
            // With the default 180 seconds, 90 seconds of counting gives 0.5 and an angle of 360,
            // from a minVortex of 0 toward 720. Any pause resets the factor, so winding restarts
            // from minVortex.
            currentAnimTime += Time.deltaTime / totalAnimTime;

            // Once the angle reaches its end it stops being updated. It never reverses.
            if (isVortexGoingUp && vortex.angle < maxVortex)
            {
                vortex.angle = Mathf.Lerp(minVortex, maxVortex, currentAnimTime);
            }
            else if (!isVortexGoingUp && vortex.angle > -maxVortex)
            {
                vortex.angle = Mathf.Lerp(minVortex, -maxVortex, currentAnimTime);
            }
        }
        else
        {
            currentAnimTime = 0f;
        }

        if (GameManager.Instance.inGameUIManager.currentPanel == InGamePanels.START || GameManager.Instance.inGameUIManager.currentPanel == InGamePanels.PLAYING)
        {
            vortex.enabled = true;
        }
        else
        {
            vortex.enabled = false;
        }
        if (GameManager.Instance.isGameFinished)
        {
            Destroy(this.gameObject);
        }
    }
    private void OnDisable()
    {
        vortex.angle = 0f;
        Destroy(vortex);
    }
}
