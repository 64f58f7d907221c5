/*
 * Loops the tutorialImages sprites on tutorialImage, one every 0.08 s, and wraps back to the first
 * after the last. The image count is read once in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialPanel : MonoBehaviour {

	public Image tutorialImage;
	public Sprite[] tutorialImages;

    private int imageCount;
    private int currentImage = 0;

	void Start()
	{
		imageCount = tutorialImages.Length;
		StartCoroutine(PlayTutorialImages());
	}

	void Update () {
		
	}

	IEnumerator PlayTutorialImages()
	{
		while (true)
		{
			tutorialImage.sprite = tutorialImages[currentImage];
			yield return new WaitForSeconds(0.08f);
			currentImage++;
            if (currentImage >= imageCount)
            {
                currentImage = 0;
            }
		}
	}
}
