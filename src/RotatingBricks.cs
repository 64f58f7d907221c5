/*
 * Spins its object about Z every frame and destroys it once it has no children left. Bricks report
 * the slots they free through AddEmptySpace. When spawning is on, a loop refills one random free
 * slot every spawningRate seconds while GameManager counts time. An optional loop picks a new
 * random speed every 5 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotatingBricks : MonoBehaviour
{
    public float rotationSpeed = 2f, spawningRate = 5f;
    public bool isSpawningBrick, isRandomSpeed;
    public GameObject brickToSpawn;
    /// <summary>
    /// Holds the local positions of vacated slots. It is filled by AddEmptySpace and emptied by the
    /// spawn loop, and it is only created in Start.
    /// </summary>
    List<Vector3> emptySpaces;

    int emptySpaceCount, randEmptySpace;
    float finalRotationSpeed;

    GameObject createdBrick;
    // Start is called before the first frame update
    void Start()
    {
        finalRotationSpeed = rotationSpeed;
        emptySpaces = new List<Vector3>();
        if (isSpawningBrick)
        {
            StartCoroutine(BeginSpawningBricks());
        }
        if (isRandomSpeed)
        {
            StartCoroutine(ChangeSpeed());
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Turns finalRotationSpeed degrees every frame.
        this.transform.Rotate(new Vector3(0, 0, finalRotationSpeed));
        if (this.transform.childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }

    public void AddEmptySpace(Vector3 currentSpace)
    {
        emptySpaces.Add(currentSpace);
    }
    IEnumerator ChangeSpeed()
    {
        while (true)
        {
            // The new speed is drawn from minus to plus rotationSpeed, so the direction can flip.
            // With the default of 2, the speed lands anywhere between -2 and 2.
            finalRotationSpeed = UnityEngine.Random.Range(-rotationSpeed, rotationSpeed);
            yield return new WaitForSeconds(5f);
        }
    }
    IEnumerator BeginSpawningBricks()
    {
        while (true)
        {
            yield return new WaitForSeconds(spawningRate);
            emptySpaceCount = emptySpaces.Count;
            if (emptySpaceCount > 0 && GameManager.Instance.isCountingTime)
            {
                // The integer Range excludes its maximum, so the index is always valid. The slot
                // is removed after use so it is never filled twice, and the new brick is also
                // registered in obstacleManager.bricks.
                randEmptySpace = UnityEngine.Random.Range(0, emptySpaceCount);
                createdBrick = Instantiate(brickToSpawn, Vector3.zero, Quaternion.identity, this.transform);
                createdBrick.transform.localPosition = emptySpaces[randEmptySpace];
                createdBrick.transform.localEulerAngles = Vector3.zero;
                emptySpaces.RemoveAt(randEmptySpace);
                GameManager.Instance.obstacleManager.bricks.Add(createdBrick);
            }
        }
    }
}
