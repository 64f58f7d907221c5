using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Adds a Vortex effect to the main camera, centred on this object, that twists more as the ball
/// gets closer.
/// </summary>
public class DistanceVortexObstacle : MonoBehaviour {
    public Vortex vortex;
    public Shader vortexShader;
    public float minVortex;
    public float maxVortex = 720f; 

    [Range(0f, 0.5f)]
    public float vortexSize = 0.25f;

    private float screenWidth, screenHeight, ballDistance, maxBallDistance;

    // Called on each enable, since OnDisable takes the vortex off the camera.
    void OnEnable () {
        screenHeight = 2.0f * Camera.main.orthographicSize;
        screenWidth = screenHeight * Camera.main.aspect;

        vortex = Camera.main.gameObject.AddComponent<Vortex>();
        vortex.shader = vortexShader;

        // Maps local position to 0 to 1 screen coordinates, assuming the object sits under a
        // parent at the camera's centre.
        vortex.center = new Vector2((gameObject.transform.localPosition.x + (screenWidth / 2)) / screenWidth, (gameObject.transform.localPosition.y + (screenHeight / 2)) / screenHeight);
        vortex.radius = new Vector2(vortexSize, vortexSize);
        vortex.angle = 0;

        StartCoroutine(GetMaxBallDistance());
    }

    private void Update()
    {
        if (GameManager.Instance.isCountingTime)
        {
            // The twist is 0 at the starting distance and grows to the maximum at the centre: with a
            // starting distance of 10 and a maximum of 720, a ball 5 away gives 360.
            ballDistance = Vector2.Distance(GameManager.Instance.ballController.transform.position, gameObject.transform.position);
            if (ballDistance > maxBallDistance)
                vortex.angle = 0;
            else
                vortex.angle = (maxBallDistance - ballDistance) * maxVortex / maxBallDistance;
        }
        else
            vortex.angle = 0;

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
            Destroy(gameObject);
        }
    }

    private void OnDisable()
    {
        vortex.angle = 0;
        // The vortex is owned by this object and removed from the camera with it.
        Destroy(vortex);
    }

    private IEnumerator GetMaxBallDistance()
    {
        while (GameManager.Instance.ballController == null)
        {
            yield return new WaitForSeconds(0.2f);
        }
        // Measured on each enable, once the ball exists; a ball that starts right on the obstacle
        // gives 0, so no twist ever shows.
        maxBallDistance = Vector2.Distance(GameManager.Instance.ballController.transform.position, gameObject.transform.position);
    }
}
