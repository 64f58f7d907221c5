using UnityEngine;

/// <summary>
/// Singleton that keeps the portrait camera fit across scene loads; the first instance wins and
/// later copies destroy themselves.
/// </summary>
public class StaticScripts : MonoBehaviour {

    public static StaticScripts Instance;

    private float targetaspect = 9f/16f;
    private float currAspect;
    private float scaleheight;

    private Camera mainCam;
    //for secondary cams physically setup outside the visible camera
    private GameObject backCamGo;
    private Camera backCam;

    void Awake() {
        if (Instance == null){
            Instance = this;
        }
        else {
            Destroy(gameObject);
        }
        // Also runs on a duplicate that was just destroyed, which is harmless since Destroy takes
        // effect at end of frame.
        DontDestroyOnLoad(gameObject);
    }

    public void LetterBox() {

        AddSecondaryCam();

        targetaspect = 9f/16f;

        //determine the game window's current aspect ratio
        currAspect = (float)Screen.width/(float)Screen.height;

        // Ratio of screen aspect to 9:16; for example a 1080x1920 screen gives 0.5625/0.5625 = 1,
        // and 1080x2400 gives 0.45/0.5625 = 0.8.
        scaleheight = currAspect / targetaspect;

        //obtain camera component so we can modify its viewport
        mainCam = Camera.main;

        //if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f) {  
            Rect rect = mainCam.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            // Centres the shortened viewport vertically; with scaleheight 0.8 it starts at y =
            // 0.1, leaving equal bars top and bottom.
            rect.y = (1.0f - scaleheight) / 2.0f;
            
            mainCam.rect = rect;
        }
        else if (currAspect / 0.75f > 1.0f) // add pillarbox
        {
            // For example a 3:2 screen gives scaleheight 1.5/0.5625 ≈ 2.67, so the viewport is
            // about 0.375 wide and starts at x ≈ 0.31.
            float scaleWidth = 1.0f / scaleheight;

            Rect rect = mainCam.rect;

            rect.width = scaleWidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scaleWidth) / 2.0f;
            rect.y = 0;

            mainCam.rect = rect;
        }

    }

    /// <summary>
    /// Creates a new BackCam on every LetterBox call, so each scene start adds one more background
    /// camera.
    /// </summary>
    void AddSecondaryCam() {
        backCamGo = new GameObject("BackCam");
        backCam = backCamGo.AddComponent<Camera>();

        //camera is orthogonal since we dont want perspective on object
        backCam.orthographic = true;

        //main camera is -1, so this ensures the screen would be drawn beyond the main camera
        backCam.depth = -2;

        //solid color would therefore fill the entire background of the camera on top of which the main camera will draw
        backCam.clearFlags = CameraClearFlags.SolidColor;

        backCam.backgroundColor = Color.black;

        //Set culling mask to 0 so it doesn't see any actual scene
        backCam.cullingMask = 0;
    }
}
