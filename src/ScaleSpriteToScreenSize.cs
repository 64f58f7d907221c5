/*
 * Stretches a sprite to cover the orthographic camera's view, enlarged by enlargeScaleFactor, and
 * centres it on its parent; width and height scale separately, so the sprite's aspect ratio is not
 * kept.
 */
using UnityEngine;

public class ScaleSpriteToScreenSize : MonoBehaviour
{

    public float enlargeScaleFactor = 1.2f;

	// Use this for initialization
	void Awake () {
        ResizeSpriteToScreen();
	}

	// Update is called once per frame
	void Update () {
	
	}

    public void ResizeSpriteToScreen()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr == null) return;

        transform.localScale = new Vector3(1, 1, 1);

    var width = sr.sprite.bounds.size.x;
    var height = sr.sprite.bounds.size.y;

    var worldScreenHeight = Camera.main.orthographicSize * 2.0f;
    // Example: orthographic size 5 at 1920x1080 gives 10 by about 17.78 world units, so a 4 by 2
    // sprite at factor 1.2 scales to about 5.33 by 6.
    var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        transform.localPosition = new Vector3(0, 0, 0);
    transform.localScale = new Vector3(worldScreenWidth / width * enlargeScaleFactor, worldScreenHeight / height * enlargeScaleFactor, 1);
    }
}
