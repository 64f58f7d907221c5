/*
 * Fills random empty grid slots with bricks in waves while the game is counting time, until a ball
 * hits the spawner. Each wave makes brickCountForSpawning attempts. An attempt tests a random slot
 * from GameManager.slotPositions with an overlap box. If the slot is free, a random prefab is
 * created at the spawner and added to the obstacle manager's bricks list. It is then tweened into
 * the slot while growing from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BrickSpawner : MonoBehaviour
{
    public GameObject[] bricksToSpawn;
    public int brickCountForSpawning = 5;
    public float spawnDelayBetweenWave = .25f;
    public float spawningTreshold = 5f;

    GameObject spawnedBrick;
    int brickSetCount, randomBrickNum;
    Vector2 raycastSize;
    int randomSlotArea;
    Collider2D slotCheckingRaycast;
    float defaultScale;

    // Start is called before the first frame update
    void Start()
    {
        // The overlap box and the target scale both come from the first prefab only. Every prefab
        // is checked at that size and scaled uniformly to its x scale.
        raycastSize = new Vector2((bricksToSpawn[0].GetComponent<BoxCollider2D>().size.x * bricksToSpawn[0].transform.localScale.x),
            (bricksToSpawn[0].GetComponent<BoxCollider2D>().size.y * bricksToSpawn[0].transform.localScale.y));
        defaultScale = bricksToSpawn[0].transform.localScale.x;
        brickSetCount = bricksToSpawn.Length;
        StartCoroutine(BeginSpawningBricks());
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Ball"))
        {
            SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.BRICKSPAWNER);
            // Destroying the spawner also stops its spawning coroutine.
            Destroy(gameObject);
        }
    }

    IEnumerator BeginSpawningBricks()
    {
        yield return new WaitForSeconds(.2f);
        while (true)
        {
            //Checking game state
            if (GameManager.Instance.isCountingTime == true)
            {
                // An occupied slot is not retried, so a wave can create fewer bricks than
                // requested. The delay runs after every attempt: 5 attempts at 0.25 s take 1.25 s
                // before the 5 s pause.
                for (int i = 0; i < brickCountForSpawning; i++)
                {
                    //Checking empty spot
                    randomSlotArea = UnityEngine.Random.Range(0, GameManager.Instance.totalSlotCount);
                    slotCheckingRaycast = Physics2D.OverlapBox(GameManager.Instance.slotPositions[randomSlotArea], raycastSize, 0f);

                    if (slotCheckingRaycast == null)
                    {
                        //Spawning Brick with animation
                        randomBrickNum = UnityEngine.Random.Range(0, brickSetCount);
                        // Without an obstacle manager the brick could not be registered, so the
                        // rest of the wave is abandoned.
                        if (GameManager.Instance.obstacleManager != null)
                        {
                            spawnedBrick = Instantiate(bricksToSpawn[randomBrickNum], this.transform.position,
                            Quaternion.identity, GameManager.Instance.obstacleManager.transform);
                            GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);
                            // Starts at zero scale so it grows to full size over the same 0.25 s
                            // as the move.
                            spawnedBrick.transform.localScale = new Vector3(0, 0, 0);
                            spawnedBrick.transform.DOMove(GameManager.Instance.slotPositions[randomSlotArea], .25f);
                            spawnedBrick.transform.DOScale(defaultScale, .25f);
                        }
                        else
                            break;
                    }
                    yield return new WaitForSeconds(spawnDelayBetweenWave);
                }
            }
            yield return new WaitForSeconds(spawningTreshold);
        }
    }
}
