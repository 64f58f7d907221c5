/*
 * Links a chain of bricks that must be broken in list order. Only the current brick breaks in one
 * hit; the others are SHIFTUNDESTRUCTABLE with 1000 hits. Init draws a line through the chain and
 * puts a glow on the first brick. Each CheckCondition call retires the current brick and moves the
 * glow on. After the last brick, the whole chain is removed through the obstacle manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ShiftBrickParent : MonoBehaviour
{
    public List<GameObject> linkedBricks;
    public GameObject brickBreakEffect;
    public GameObject shiftBrickGlow;
    public Sprite activeBrickImage, inactiveBrickImage, currentBrickImage;

    /// <summary>
    /// Index of the brick that can be broken now; only CheckCondition advances it.
    /// </summary>
    int activeBrick = 0;
    int linkedBricksLenght;
    GameObject createdGlow;
    LineRenderer lR;

    // Start is called before the first frame update
    void Start()
    {
        // Cached once, so later changes to linkedBricks are not counted. Init needs at least one
        // entry.
        linkedBricksLenght = linkedBricks.Count;
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CheckCondition()
    {
        // With three bricks, the calls at index 0 and 1 advance the chain and the call at index 2
        // destroys it.
        if (activeBrick + 1 >= linkedBricksLenght)
        {
            StartCoroutine(DestroyBrick());
        }
        else
        {
            // The passed brick gets the inactive sprite and goes back to the 1000-hit unbreakable
            // type.
            linkedBricks[activeBrick].GetComponent<SpriteRenderer>().sprite = inactiveBrickImage;
            linkedBricks[activeBrick].GetComponent<BrickManager>().obstacleType = ObstacleType.SHIFTUNDESTRUCTABLE;
            linkedBricks[activeBrick].GetComponent<BrickManager>().totalCollisionToDestroy = 1000;
            activeBrick++;
            
            createdGlow.transform.DOMove(linkedBricks[activeBrick].transform.position, .5f);

            linkedBricks[activeBrick].GetComponent<SpriteRenderer>().sprite = currentBrickImage;
            linkedBricks[activeBrick].GetComponent<BrickManager>().obstacleType = ObstacleType.SHIFTCURRENT;
            linkedBricks[activeBrick].GetComponent<BrickManager>().totalCollisionToDestroy = 1;
        }
    }

    void Init()
    {
        createdGlow = Instantiate(shiftBrickGlow, linkedBricks[0].transform.position, Quaternion.identity, this.transform);
        lR = this.gameObject.GetComponent<LineRenderer>();
        lR.positionCount = linkedBricksLenght;
        // Line points sit 0.1 further along z than the bricks they join.
        lR.SetPosition(0, linkedBricks[0].transform.position + new Vector3(0, 0, .1f));
        linkedBricks[0].GetComponent<SpriteRenderer>().sprite = currentBrickImage;
        linkedBricks[0].GetComponent<BrickManager>().obstacleType = ObstacleType.SHIFTCURRENT;
        linkedBricks[0].GetComponent<BrickManager>().totalCollisionToDestroy = 1;

        for (int i = 1; i < linkedBricksLenght; i++)
        {
            lR.SetPosition(i, linkedBricks[i].transform.position + new Vector3(0, 0, .1f));
            // Bricks not yet reached use activeBrickImage; passed ones switch to
            // inactiveBrickImage in CheckCondition.
            linkedBricks[i].GetComponent<SpriteRenderer>().sprite = activeBrickImage;
            linkedBricks[i].GetComponent<BrickManager>().obstacleType = ObstacleType.SHIFTUNDESTRUCTABLE;
            linkedBricks[i].GetComponent<BrickManager>().totalCollisionToDestroy = 1000;
        }
    }

    IEnumerator DestroyBrick()
    {
        Destroy(createdGlow);
        // Removes only the LineRenderer component; the parent object stays.
        Destroy(lR);
        foreach (GameObject linkedBrick in linkedBricks)
        {
            Instantiate(brickBreakEffect, linkedBrick.transform.position, Quaternion.identity);
            GameManager.Instance.obstacleManager.DestoryGameObject(linkedBrick, false, false);
        }
        yield return new WaitForEndOfFrame();
    }
}
