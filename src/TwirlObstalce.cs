/*
 * On enable, adds a Twirl effect to the main camera, centred on this obstacle, and each frame
 * swings its angle between minTwirl and maxTwirl, one sweep every totalAnimTime seconds. The
 * effect shows only while the in-game panel is START or PLAYING. The object destroys itself when
 * the game finishes, and OnDisable removes the Twirl, so each enable adds exactly one.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class TwirlObstalce : MonoBehaviour
{
    [Range(0f, 0.5f)]
    public float twirlSize = 0.25f;
    public bool isTwirlGoingUp = true;
    public float minTwirl, maxTwirl = 180f, totalAnimTime = 5f;
    float currentAnimTime, screenWidth, screenHeight;
    public Twirl twirl;
    public Shader twirlShader;
    // Called on each enable, since OnDisable takes the twirl off the camera
    void OnEnable()
    {
        // Works out the screen size in world units from the orthographic camera, then maps the
        // local position into the 0 to 1 range, measured from the screen centre. For example, size
        // 5 and aspect 2 give a height of 10 and a width of 20, so x = 5 maps to (5 + 10) / 20 =
        // 0.75.
        screenHeight = 2.0f * Camera.main.orthographicSize;
        screenWidth = screenHeight * Camera.main.aspect;
        twirl = Camera.main.gameObject.AddComponent<Twirl>();
        twirl.shader = twirlShader;
        if (isTwirlGoingUp)
        {
            twirl.angle = minTwirl;
        }
        else
        {
            twirl.angle = maxTwirl;
        }
        twirl.center = new Vector2((this.gameObject.transform.localPosition.x + screenWidth / 2) / screenWidth, ((this.gameObject.transform.localPosition.y + screenHeight / 2) / screenHeight));
        twirl.radius = new Vector2(twirlSize, twirlSize);
    }

    // Update is called once per frame
    void Update()
    {
        // currentAnimTime runs from 0 to 1 over totalAnimTime seconds. With the default of 5
        // seconds, 2.5 seconds in gives 0.5, so the angle is halfway between the ends.
        currentAnimTime += Time.deltaTime / totalAnimTime;
        if (isTwirlGoingUp)
        {
            twirl.angle = Mathf.Lerp(minTwirl, maxTwirl, currentAnimTime);
        }
        else
        {
            twirl.angle = Mathf.Lerp(maxTwirl, minTwirl, currentAnimTime);
        }

        // Lerp clamps at the ends, so once a sweep is complete the angle sits exactly on maxTwirl
        // or minTwirl. The timer then resets and the direction flips.
        if (twirl.angle >= maxTwirl)
        {
            currentAnimTime = 0f;
            isTwirlGoingUp = false;
        }
        if(twirl.angle <= minTwirl)
        {
            currentAnimTime = 0f;
            isTwirlGoingUp = true;
        }
        if (GameManager.Instance.inGameUIManager.currentPanel == InGamePanels.START || GameManager.Instance.inGameUIManager.currentPanel == InGamePanels.PLAYING)
        {
            twirl.enabled = true;
        }
        else
        {
            twirl.enabled = false;
        }
        if (GameManager.Instance.isGameFinished)
        {
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Removing the component here is what lets OnEnable add a fresh one without stacking effects
    /// on the camera.
    /// </summary>
    private void OnDisable()
    {
        twirl.angle = 0f;
        Destroy(twirl);
    }
}
