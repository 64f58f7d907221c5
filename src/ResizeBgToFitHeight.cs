/*
 * Scales a background sprite so its height fills the orthographic camera's view and stacks it
 * bgIndex screen heights up; one second later it tells GameManager how far the sprite overhangs
 * the screen on each side, capped at 0.3.
 */
using UnityEngine;
using System.Collections;

public class ResizeBgToFitHeight : MonoBehaviour
{
    public int bgIndex = 0;
    float screenHeight, bgHeight, bgScaleFactor, bgAndScreenDif;

    void Awake()
    {
        FitHeight();
        StartCoroutine(CalculateBgDifference());
    }

   

    // Update is called once per frame
    void Update() {
                
	}

    void FitHeight()
    {
        //Set height according to screen size.
        screenHeight = Camera.main.orthographicSize * 2f;
        // Dividing by localScale.y removes the current scale from the bounds, so the new factor is
        // not compounded; e.g. view height 10 and unscaled height 20 give scale 0.5, and bgIndex 2
        // puts it at y 20.
        bgHeight = gameObject.GetComponent<SpriteRenderer>().bounds.size.y / gameObject.transform.localScale.y;
        bgScaleFactor = screenHeight / bgHeight;
        transform.localScale = new Vector3(bgScaleFactor, bgScaleFactor, bgScaleFactor);

        //Set position as a seperate background.
        transform.localPosition = new Vector3(0f, bgIndex * screenHeight, 1);
    }

    IEnumerator CalculateBgDifference()
    {
        yield return new WaitForSeconds(1f);
        // Half the width difference is the overhang per side; e.g. sprite width 6 against
        // screenWidth 5.2 gives 0.4, clamped to 0.3, and a sprite narrower than the screen gives
        // 0.
        bgAndScreenDif = (gameObject.GetComponent<SpriteRenderer>().bounds.size.x - GameManager.Instance.screenWidth) / 2f;
        bgAndScreenDif = Mathf.Clamp(bgAndScreenDif, 0f, 0.3f);
        GameManager.Instance.bgAndScreenDiff = bgAndScreenDif;
    }
}
