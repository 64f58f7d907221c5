using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Explodes into lava, and can also creep down one brick width at a time until it reaches the floor
/// limit.
/// </summary>
public class FireBrick : MonoBehaviour
{
    public GameObject fireExplosion;
    public GameObject fireBrickLava;
    public float slidingRate = 2f;
    public bool isSlidingDown;

    float brickWidth;
    float dest;
    RaycastHit2D hitBelow;

    // Start is called before the first frame update
    void Start()
    {
        // The width includes the parent's scale, because the slide moves the brick in its parent's
        // local space.
        brickWidth = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x * gameObject.transform.localScale.x * gameObject.transform.parent.localScale.x;
        if (isSlidingDown == true)
            StartCoroutine(BeginSliding());
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ExplodeAndEffectOtherBricks()
    {
        Instantiate(fireExplosion, gameObject.transform.position - new Vector3(0, 0, .2f), Quaternion.identity);
        Instantiate(fireBrickLava, gameObject.transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    IEnumerator BeginSliding()
    {
        yield return new WaitForSeconds(2);
        brickWidth = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x * gameObject.transform.localScale.x * gameObject.transform.parent.localScale.x;
        dest = transform.localPosition.y - brickWidth;
        // Clamped to the lowest allowed local Y; once the brick reaches -0.975 the loop ends.
        if (dest <= -.975f)
    	    dest = -0.975f;
        while (true)
        {
            // The slide ends once the brick has reached the bottom.
            if (transform.localPosition.y <= -.975f)
                break;
            yield return new WaitForSeconds(slidingRate);
            if (GameManager.Instance.isCountingTime == true)
            {
                //Checking if there is any collided game object, otherwise slide down;
                hitBelow = Physics2D.BoxCast(transform.position, new Vector2(brickWidth,brickWidth) / 2, 0, Vector3.down, brickWidth);
                // Slides only when the space below is empty or the hit object is named "Top".
                if (hitBelow == false || hitBelow.transform.name.Equals("Top"))
                {
                    transform.DOLocalMoveY(dest, .5f);
                    // The next target is one width below the one the tween moves to.
                    dest -= brickWidth;
                    if (dest <= -.975f)
                        dest = -0.975f;
                }
            }
        }
    }
}
