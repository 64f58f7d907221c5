/*
 * Strikes up to three random registered bricks when set off. ExplodeLighningBrick starts a
 * coroutine that runs one round every 0.2 seconds. Each round picks a random entry from the
 * obstacle manager's bricks list and spawns a lightning effect scaled and rotated from this brick
 * toward it. It then calls ExplodeBrick(5) on the entry's brick manager. After the last round this
 * object destroys itself at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LighningBrick : MonoBehaviour
{
    public GameObject spawningEffect;

    float distancewithNewBrick;
    /// <summary>
    /// Counts rounds, not hits. It drops by one each round even when the chosen entry is destroyed
    /// or has neither manager.
    /// </summary>
    int totalBricksToEffect = 3;
    int randomSlotArea;
    Collider2D slotCheckingRaycast;
    int randomBrickToExplode;
    GameObject randomBrick;
    GameObject createdEffect;
    ParticleSystem effectsParticle;
    ParticleSystem.MainModule lightningModule;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void ExplodeLighningBrick()
    {
        StartCoroutine(LighningBrickEffect());
    }

    public IEnumerator LighningBrickEffect()
    {
        // Caps the rounds at the list size, so with two registered bricks only two rounds run.
        if (totalBricksToEffect > GameManager.Instance.obstacleManager.bricks.Count)
            totalBricksToEffect = GameManager.Instance.obstacleManager.bricks.Count;
        while (totalBricksToEffect > 0)
        {
            // The list can shrink while rounds run, so the loop stops if it empties.
            if (GameManager.Instance.obstacleManager.bricks.Count == 0)
                break;
            // Each pick is independent, so the same brick can be chosen again.
            randomBrickToExplode = UnityEngine.Random.Range(0, GameManager.Instance.obstacleManager.bricks.Count);

            // Unity's null check also catches list entries whose objects were already destroyed.
            if (GameManager.Instance.obstacleManager.bricks[randomBrickToExplode] != null)
            {
                randomBrick = GameManager.Instance.obstacleManager.bricks[randomBrickToExplode];
                if (randomBrick.GetComponent<BrickManager>() != null)
                {
                    //Brick locator effect
                    createdEffect = Instantiate(spawningEffect, randomBrick.transform.position - new Vector3(0, 0, .3f), Quaternion.identity);
                    distancewithNewBrick = Vector2.Distance(randomBrick.transform.position, this.transform.position);
                    effectsParticle = createdEffect.GetComponent<ParticleSystem>();
                    lightningModule = effectsParticle.main;
                    // Particle size grows with distance: a brick 10 units away gives a multiplier
                    // of 2.
                    lightningModule.startSizeMultiplier = distancewithNewBrick / 5;
                    // Turns the effect toward the target. The -90 moves the zero angle from +x to
                    // +y.
                    createdEffect.transform.eulerAngles = new Vector3(0, 0, AngleBetweenVector2(this.transform.position, randomBrick.transform.position) - 90);
                    randomBrick.GetComponent<BrickManager>().ExplodeBrick(5);
                }
                else if (randomBrick.GetComponent<EndlessLevelBrickManager>() != null)
                {
                    //Brick locator effect
                    createdEffect = Instantiate(spawningEffect, randomBrick.transform.position - new Vector3(0, 0, .3f), Quaternion.identity);
                    distancewithNewBrick = Vector2.Distance(randomBrick.transform.position, this.transform.position);
                    effectsParticle = createdEffect.GetComponent<ParticleSystem>();
                    lightningModule = effectsParticle.main;
                    lightningModule.startSizeMultiplier = distancewithNewBrick / 5;
                    createdEffect.transform.eulerAngles = new Vector3(0, 0, AngleBetweenVector2(this.transform.position, randomBrick.transform.position) - 90);
                    randomBrick.GetComponent<EndlessLevelBrickManager>().ExplodeBrick(5);
                }
            }
            yield return new WaitForSeconds(.2f);
            totalBricksToEffect--;
        }
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the signed angle in degrees from +x to the vector vec1→vec2, negative when vec2 is
    /// lower. For example, (0,0) to (1,1) gives 45 and (0,0) to (0,-1) gives -90.
    /// </summary>
    float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
    {
        Vector2 diference = vec2 - vec1;
        float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
        return Vector2.Angle(Vector2.right, diference) * sign;
    }
}
