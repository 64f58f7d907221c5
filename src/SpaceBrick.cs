/*
 * Cycles a brick between shown and hidden by switching its renderers and collider, plus its
 * particle effect for non-scaling bricks. It can also shrink the brick to nothing and regrow it in
 * a loop. Start caches the renderers and one random start delay that both loops use, so bricks
 * fall out of step with each other. Neither loop runs in the level designer.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SpaceBrick : MonoBehaviour
{
    private float scalingTime = 2f;
    public bool isChangingVisibilityBrick = true;
    public bool isScalingBrick = false;
    public BoxCollider2D brickCollider;
    public ParticleSystem brickEffect;
    public float invisTime = 2f;
    public float visibleTime = 2f;
    private float delayTime;
    private SpriteRenderer[] renderers;
    private float startingScale;
    // Start is called before the first frame update
    void Start()
    {
        startingScale = transform.localScale.x;
        delayTime = Random.Range(0.1f, 2f);
        // Slot 0 holds the brick's own renderer and slots 1 to childCount hold children 0 to
        // childCount-1; a child without a renderer leaves a null slot.
        renderers = new SpriteRenderer[transform.childCount + 1];
        renderers[0] = GetComponent<SpriteRenderer>();
        for (int i = 1; i < renderers.Length; i++)
        {
            if (transform.GetChild(i-1).GetComponent<SpriteRenderer>() != null)
            {
                renderers[i] = transform.GetChild(i-1).GetComponent<SpriteRenderer>();
            }
        }
        if (isChangingVisibilityBrick)
        {
            StartCoroutine(BeginSpaceBrick());
        }
        if (isScalingBrick)
        {
            StartCoroutine(BeginScaling());
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //Doing and reseting visibility constant
    private IEnumerator BeginSpaceBrick()
    {
        if (!GameManager.Instance.isLevelDesigner)
        {
            yield return new WaitForSeconds(delayTime);
            while (true)
            {
                SetBrickVisibility(true);

                // With the defaults, one full cycle is 3 seconds shown and 2 seconds hidden.
                yield return new WaitForSeconds(visibleTime + 1f);

                SetBrickVisibility(false);
                yield return new WaitForSeconds(invisTime);
            }
        }
    }
    //Setting brick,collider and particle to visible or not
    private void SetBrickVisibility(bool isVisible)
    {
        if (isVisible)
        {
            foreach (var spr in renderers)
            {
                if (spr != null) spr.enabled = true;
            }
            if (!isScalingBrick)
            {
                // A scaling brick leaves its effect as it is.
                brickEffect.gameObject.SetActive(true);
            }
            brickCollider.enabled = true;
        }
        else
        {
            foreach (var spr in renderers)
            {
                if (spr != null) spr.enabled = false;
            }
            if (!isScalingBrick)
            {
                brickEffect.gameObject.SetActive(false);
            }
            // The collider follows the sprites, so a hidden brick can't be hit.
            brickCollider.enabled = false;
        }
    }
    private IEnumerator BeginScaling()
    {
        //Delaying for starting scaling for waiting brick getting set
        yield return new WaitForSeconds(.5f);
        // The scale is read again after the half-second wait, so a scale set after Start becomes
        // the size the brick grows back to.
        startingScale = transform.localScale.x;
        if (!GameManager.Instance.isLevelDesigner)
        {
            yield return new WaitForSeconds(delayTime);
            while (true)
            {
                // Shrinks to 0 over 2 seconds and regrows over 2. DOScale with one float sets all
                // three axes, so the brick regrows to its x scale on every axis.
                transform.DOScale(0, scalingTime);
                yield return new WaitForSeconds(scalingTime);
                transform.DOScale(startingScale, scalingTime);
                yield return new WaitForSeconds(scalingTime);
            }
        }
    }
}
