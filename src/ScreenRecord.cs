/*
 * Writes screenshots from key input: S starts a coroutine that saves a frame into folder about
 * every 0.1 seconds, and holding P saves one shot per frame, named after the object plus a random
 * number.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ScreenRecord : MonoBehaviour {

    public string folder = "ScreenshotFolder";
    public int frameRate = 15;
    private bool screenshotBegin = false;
    private Coroutine captureCoroutine;

	// Use this for initialization
	void Start () {

       // The path is relative to the working directory; the call does nothing if the folder
       // already exists.
       System.IO.Directory.CreateDirectory(folder);
	}
	
	// Update is called once per frame
	void Update () {


        if (Input.GetKeyDown(KeyCode.S) && captureCoroutine == null)
            captureCoroutine = StartCoroutine(StartCapturingVideo());

        // GetKey stays true on every frame while P is held, so holding it writes one file per
        // frame, and two random numbers can repeat and overwrite a file.
        if (Input.GetKey(KeyCode.P))
            Application.CaptureScreenshot(gameObject.name + Random.Range(0, 100000000) +".png");
       

        if (screenshotBegin)
        {
            string name = string.Format("{0}/{1:D04} shot.png", folder, Time.frameCount);
            Application.CaptureScreenshot(name);
        }
	}

    IEnumerator StartCapturingVideo()
    {
        // The loop never ends; a later S press starts no second one.
        while (true)
        {
            // D04 pads the frame count to four digits, e.g. frame 37 gives "ScreenshotFolder/0037
            // shot.png"; from frame 10000 on the names grow longer.
            string name = string.Format("{0}/{1:D04} shot.png", folder, Time.frameCount);
            Application.CaptureScreenshot(name);
            yield return new WaitForSeconds(0.1f);
        }
    }
    
}
