/*
 * Moves a single breakable brick step by step in a fixed direction, leaving an unbreakable block
 * at each spot it leaves. Each BrickDestroyed call spawns the next brick one brick width further
 * along currentPos. Once shiftCount moves are used, the call instead removes the current brick and
 * every block in the trail. New bricks and blocks are children of this object and are registered
 * in the obstacle manager's lists. Removal goes through that manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShiftSpawnerBrickParent : MonoBehaviour
{
    public enum ShiftPos { TOP, LEFT, RIGHT, BOTTOM }
    /// <summary>
    /// The same direction is used for every move; nothing here changes it.
    /// </summary>
    public ShiftPos currentPos;
    public int shiftCount;
    public GameObject undestructableBrick;
    public GameObject newBrick;
    public GameObject currentBrick;
    public GameObject brickBreakEffect;

    public List<GameObject> undestructableBricks = new List<GameObject>();
    /// <summary>
    /// Number of moves made so far, compared with shiftCount.
    /// </summary>
    int currentShiftIndex;
    float brickWidth;
    GameObject spawnedBrick;

    // Start is called before the first frame update
    void Start()
    {
        // The width includes this parent's world scale, because spawning uses world positions and
        // the new bricks are its children.
        brickWidth = newBrick.GetComponent<SpriteRenderer>().sprite.bounds.size.x * newBrick.transform.localScale.x * transform.lossyScale.x;
        // The first child becomes the starting brick. With no children, currentBrick keeps its
        // assigned value.
        if(this.transform.childCount > 0)
            currentBrick = this.transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BrickDestroyed()
    {
        // With shiftCount 2, the first two destructions move the brick and the third clears
        // everything, so shiftCount + 1 bricks are broken in total.
        if(currentShiftIndex >= shiftCount)
        {
            StartCoroutine(DestroyBrick());
        }
        else
        {
            SpawnNewBrick();
        }
    }

    void SpawnNewBrick()
    {
        // The block takes the spot of the brick being replaced, so the trail grows by one block
        // per move.
        GameObject createdBlock = Instantiate(undestructableBrick, currentBrick.transform.position, Quaternion.identity, this.transform);
        undestructableBricks.Add(createdBlock);
        GameManager.Instance.obstacleManager.undestructibleBricks.Add(createdBlock);
        // Offsets use brickWidth on both axes, so steps are equal horizontally and vertically. The
        // default case leaves spawnedBrick unchanged.
        switch (currentPos)
        {
            case ShiftPos.BOTTOM:
                spawnedBrick = Instantiate(newBrick, currentBrick.transform.position + new Vector3(0, -1f * brickWidth, 0), Quaternion.identity, this.transform);
                GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);
                break;
            case ShiftPos.LEFT:
                spawnedBrick = Instantiate(newBrick, currentBrick.transform.position + new Vector3(-1f * brickWidth, 0, 0), Quaternion.identity, this.transform);
                GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);
                break;
            case ShiftPos.RIGHT:
                spawnedBrick = Instantiate(newBrick, currentBrick.transform.position + new Vector3(1f * brickWidth, 0, 0), Quaternion.identity, this.transform);
                GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);
                break;
            case ShiftPos.TOP:
                spawnedBrick = Instantiate(newBrick, currentBrick.transform.position + new Vector3(0, 1f * brickWidth, 0), Quaternion.identity, this.transform);
                GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);
                break;
            default:
                break;
        }
        // The old brick is removed before the new one becomes current and the move count rises.
        GameManager.Instance.obstacleManager.DestoryGameObject(currentBrick, false, false);
        currentBrick = spawnedBrick;
        currentShiftIndex++;
    }

    IEnumerator DestroyBrick()
    {
        Instantiate(brickBreakEffect, currentBrick.transform.position, Quaternion.identity);
        GameManager.Instance.obstacleManager.DestoryGameObject(currentBrick, false, false);
        foreach (GameObject block in undestructableBricks)
        {
            // Blocks destroyed elsewhere test false in Unity and are skipped.
            if (block)
            {
                Instantiate(brickBreakEffect, block.transform.position, Quaternion.identity);
                GameManager.Instance.obstacleManager.DestroyUndestructible(block);
            }
        }
        yield return new WaitForEndOfFrame();
    }
} /*class*/
