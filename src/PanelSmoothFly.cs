/*
 * Makes a UI panel float up and down around its rest position while it is enabled. It uses DOTween
 * tweens on unscaled time, so the panel keeps moving when the game is paused. The rest position is
 * captured once on the first enable; each enable restarts the loop, and each disable stops it and
 * snaps the panel back.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PanelSmoothFly : MonoBehaviour {

    RectTransform currTransform;

    private Vector2 initialPos;

    private bool isInited;

    private float animTime = 2f;

    private float flyTreshold = 10f;

    private Coroutine flyCoroutine;

    private void OnEnable()
    {
        if (!isInited)
        {
            currTransform = GetComponent<RectTransform>();
            initialPos = currTransform.anchoredPosition;
            isInited = true;
        }

        flyCoroutine = StartCoroutine(FlyPanel());
    }

    private void OnDisable()
    {
        if (flyCoroutine != null)
        {
            StopCoroutine(flyCoroutine);
            flyCoroutine = null;
        }

        // The panel's tween stops and it snaps back to rest on disable, so the next enable starts
        // from the same place.
        currTransform.DOKill();
        currTransform.anchoredPosition = initialPos;
    }

    IEnumerator FlyPanel()
    {
        currTransform.anchoredPosition = initialPos;
        
        // The first half-swing rises 5 units in 1 s. The loop then swings between 10 below and 10
        // above rest, taking 2 s each way.
        currTransform.DOAnchorPosY(initialPos.y + flyTreshold / 2f, animTime / 2f).SetEase(Ease.InOutQuad).SetUpdate(true);
        yield return StartCoroutine(WaitForRealSeconds(animTime / 2f));

        while (true)
        {
            currTransform.DOAnchorPosY(initialPos.y - flyTreshold, animTime).SetEase(Ease.InOutQuad).SetUpdate(true);
            yield return StartCoroutine(WaitForRealSeconds(animTime));
            currTransform.DOAnchorPosY(initialPos.y + flyTreshold, animTime).SetEase(Ease.InOutQuad).SetUpdate(true);
            yield return StartCoroutine(WaitForRealSeconds(animTime));
        }
    }

    /// <summary>
    /// Waits on realtimeSinceStartup to match the tweens' SetUpdate(true), so the loop's timing
    /// ignores Time.timeScale.
    /// </summary>
    public IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
