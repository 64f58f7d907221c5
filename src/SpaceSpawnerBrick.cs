/*
 * At random intervals, picks a random empty slot from GameManager and plays an effect sized and
 * turned toward it. It then places a random brick prefab there under the obstacle manager and
 * registers it. Spawned spawners copy this one's thresholds and, as children of the obstacle
 * manager, spawn in turn.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
public class SpaceSpawnerBrick : MonoBehaviour
{
    public GameObject[] bricksToSpawn;
    public GameObject spawningEffect;
    public float minTreshold = 2f;
    public float maxTreshold = 4f;

    private int totalBrickCount;
    private GameObject spawnedBrick;
    private GameObject createdEffect;
    private ParticleSystem effectsParticle;
    private ParticleSystem.MainModule lightningModule;
    private float distancewithNewBrick;
    private Vector2 raycastSize;
    private int randomSlotArea;
    private Collider2D slotCheckingRaycast;

    void Start()
    {
        // The first prefab's collider size times its scale sets the probe box for every slot. So
        // bricksToSpawn needs at least one entry, and every prefab is checked at that size.
        raycastSize = new Vector2(bricksToSpawn[0].GetComponent<BoxCollider2D>().size.x * bricksToSpawn[0].transform.localScale.x, bricksToSpawn[0].GetComponent<BoxCollider2D>().size.y * bricksToSpawn[0].transform.localScale.y);
        totalBrickCount = bricksToSpawn.Length;
        StartCoroutine(BeginSpawning());
    }

    void Update()
    {
    }
    //Getting area from gamemanager for not spawning another slot
    public IEnumerator BeginSpawning()
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minTreshold, maxTreshold));

            // Spawns only while time is counting, and only when this spawner's parent is the
            // obstacle manager itself.
            if (GameManager.Instance.obstacleManager && transform.parent.gameObject == GameManager.Instance.obstacleManager.gameObject && GameManager.Instance.isCountingTime)
            {
                randomSlotArea = Random.Range(0, GameManager.Instance.totalSlotCount);
                // Any collider overlapping the slot counts as taken, and the round is skipped with
                // no retry.
                slotCheckingRaycast = Physics2D.OverlapBox(GameManager.Instance.slotPositions[randomSlotArea], raycastSize, 0);
                if (slotCheckingRaycast == null && GameManager.Instance.obstacleManager != null)
                {
                    //First Creating effect at random slot
                    createdEffect = Instantiate(spawningEffect, GameManager.Instance.slotPositions[randomSlotArea], Quaternion.identity);
                    // Subtracting a negated vector adds 0.3 to the effect's z.
                    createdEffect.transform.localPosition -= -new Vector3(0, 0, 0.3f);
                    //Being size based on distance between this and new one
                    distancewithNewBrick = Vector2.Distance(GameManager.Instance.slotPositions[randomSlotArea], transform.position);
                    effectsParticle = createdEffect.GetComponent<ParticleSystem>();
                    lightningModule = effectsParticle.main;
                    // Effect size grows with distance: a slot 10 units away gives a multiplier of
                    // 2.
                    lightningModule.startSizeMultiplier = distancewithNewBrick / 5;
                    //Turning effect to spawn position
                    createdEffect.transform.eulerAngles = new Vector3(0, 0, AngleBetweenVector2(transform.position, GameManager.Instance.slotPositions[randomSlotArea]) - 90);
                    //Waiting for effects done
                    yield return new WaitForSeconds(0.25f);

                    //Spawning random brick
                    spawnedBrick = Instantiate(bricksToSpawn[Random.Range(0, totalBrickCount)], GameManager.Instance.slotPositions[randomSlotArea], Quaternion.identity, GameManager.Instance.obstacleManager.transform);
                    //If spawned new time transmitting thresholds
                    if (spawnedBrick.GetComponent<SpaceSpawnerBrick>() != null)
                    {
                        // Copied right after Instantiate; the copy's loop reads the thresholds at
                        // each wait, so it uses these values.
                        spawnedBrick.GetComponent<SpaceSpawnerBrick>().minTreshold = minTreshold;
                        spawnedBrick.GetComponent<SpaceSpawnerBrick>().maxTreshold = maxTreshold;
                    }
                    GameManager.Instance.obstacleManager.bricks.Add(spawnedBrick);
                }
            }
        }
    }
    /// <summary>
    /// Signed angle in degrees, -180 to 180, from the x axis to the line from vec1 to vec2. With
    /// the -90 above, a slot straight above gives an effect rotation of 0.
    /// </summary>
    private float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }
}
