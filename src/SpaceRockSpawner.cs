/*
 * Spawns rocks as its own children, at its own position, at random intervals between
 * minSpawningFreq and maxSpawningFreq while GameManager counts time. Each rock gets a random
 * horizontal push whose range depends on which direction flags are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceRockSpawner : MonoBehaviour
{
    public GameObject spaceRock;
    public float minSpawningFreq = 3f, maxSpawningFreq = 6f;
    float spawningFreq;
    GameObject createdRock;
    public bool isSpawningToLeft = true, isSpawningToRight = true;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(BeginSpawningRocks());
    }

    // Update is called once per frame
    void Update()
    {
    }
    IEnumerator BeginSpawningRocks()
    {
        // The first delay is drawn before the loop starts. The float Range can return either end
        // of the interval.
        spawningFreq = UnityEngine.Random.Range(minSpawningFreq, maxSpawningFreq);
        while (true)
        {
            yield return new WaitForSeconds(spawningFreq);
            // While the game is not counting time, the same delay is kept and checked again every
            // spawningFreq seconds. A new interval is drawn only after a spawn round.
            if (GameManager.Instance.isCountingTime)
            {
                // With both flags set the push is between -2 and 2, with right only it is 0 to
                // 3.5, and with left only it is -3.5 to 0. The push is added to whatever velocity
                // the prefab already has. With neither flag set, no rocks spawn but the loop keeps
                // running.
                if (isSpawningToLeft && isSpawningToRight)
                {
                    createdRock = Instantiate(spaceRock, this.transform.position, Quaternion.identity, this.transform);
                    createdRock.GetComponent<Rigidbody2D>().velocity += new Vector2(UnityEngine.Random.Range(-2f, 2f), 0);
                }
                else if (isSpawningToRight)
                {
                    createdRock = Instantiate(spaceRock, this.transform.position, Quaternion.identity, this.transform);
                    createdRock.GetComponent<Rigidbody2D>().velocity += new Vector2(UnityEngine.Random.Range(0f, 3.5f), 0);
                }
                else if (isSpawningToLeft)
                {
                    createdRock = Instantiate(spaceRock, this.transform.position, Quaternion.identity, this.transform);
                    createdRock.GetComponent<Rigidbody2D>().velocity += new Vector2(UnityEngine.Random.Range(-3.5f, 0f), 0);
                }
                spawningFreq = UnityEngine.Random.Range(minSpawningFreq, maxSpawningFreq);
            }
        }
    }
}
