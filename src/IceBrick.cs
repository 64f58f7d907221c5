/*
 * Freezes nearby plain bricks when this brick explodes. ExplodeAndEffectOtherBricks must be run as
 * a coroutine by its caller. It spawns the explosion and collects every collider in a square
 * around the brick. Each SINGLE, DOUBLE or TRIPLE brick found is swapped for an iceBrick instance
 * at the same parent and local position, and the obstacle manager's bricks list is updated. This
 * brick removes itself at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceBrick : MonoBehaviour
{
    public GameObject iceExplosion;
    public GameObject iceBrick;

    /// <summary>
    /// Reach in brick widths on each side of the centre, so the scanned square is 2 * areaEffect
    /// widths across.
    /// </summary>
    int areaEffect = 2;
    float brickWidth;
    Collider2D[] iceHits;
    GameObject createdIceBrick;
    BrickManager currentHitBrickManager;
    EndlessLevelBrickManager currentHitEndlessBrickManager;

    // Start is called before the first frame update
    void Start()
    {
        // World width of one brick: sprite width times this object's and its parent's x scale. A
        // parent must exist when Start runs.
        brickWidth = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x * gameObject.transform.localScale.x * gameObject.transform.parent.localScale.x;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator ExplodeAndEffectOtherBricks()
    {
        Instantiate(iceExplosion, gameObject.transform.position - new Vector3(0, 0, .2f), Quaternion.identity);
        // The corners are top-left and bottom-right of a square centred on the brick. With
        // brickWidth 0.5 it spans x ± 1 and y ± 1, reaching two neighbours each way, diagonals
        // included.
        iceHits = Physics2D.OverlapAreaAll(new Vector2(gameObject.transform.position.x - (areaEffect * brickWidth), gameObject.transform.position.y + (areaEffect * brickWidth)),
            new Vector2(gameObject.transform.position.x + (areaEffect * brickWidth), gameObject.transform.position.y - (areaEffect * brickWidth)));
        foreach (Collider2D hit in iceHits)
        {
            // This brick's own collider always lies inside the area, so it is skipped.
            if (hit.gameObject != gameObject)
            {
                if (hit.gameObject.GetComponent<BrickManager>() != null)
                {
                    currentHitBrickManager = hit.gameObject.GetComponent<BrickManager>();
                    // Any other obstacle type in the area is left as it is.
                    if (currentHitBrickManager.obstacleType == ObstacleType.SINGLE || currentHitBrickManager.obstacleType == ObstacleType.DOUBLE ||
                        currentHitBrickManager.obstacleType == ObstacleType.TRIPLE)
                    {
                        createdIceBrick = Instantiate(iceBrick);
                        // Parenting before copying localPosition puts the ice brick at the
                        // replaced brick's spot within the same parent.
                        createdIceBrick.transform.parent = hit.gameObject.transform.parent;
                        createdIceBrick.transform.localPosition = hit.gameObject.transform.localPosition;
                        GameManager.Instance.obstacleManager.bricks.Add(createdIceBrick);
                        GameManager.Instance.obstacleManager.bricks.Remove(hit.gameObject);
                        Destroy(hit.gameObject);
                    }
                }
                else if (hit.gameObject.GetComponent<EndlessLevelBrickManager>() != null)
                {
                    currentHitEndlessBrickManager = hit.gameObject.GetComponent<EndlessLevelBrickManager>();
                    if (currentHitEndlessBrickManager.obstacleType == ObstacleType.SINGLE || currentHitEndlessBrickManager.obstacleType == ObstacleType.DOUBLE ||
                        currentHitEndlessBrickManager.obstacleType == ObstacleType.TRIPLE)
                    {
                        createdIceBrick = Instantiate(iceBrick);
                        createdIceBrick.transform.parent = hit.gameObject.transform.parent;
                        createdIceBrick.transform.localPosition = hit.gameObject.transform.localPosition;
                        GameManager.Instance.obstacleManager.bricks.Add(createdIceBrick);
                        GameManager.Instance.obstacleManager.bricks.Remove(hit.gameObject);
                        Destroy(hit.gameObject);
                    }
                }
            }
        }
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }
}
