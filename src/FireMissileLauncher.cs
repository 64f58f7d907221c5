using DG.Tweening;
using System.Collections;
using UnityEngine;
/// <summary>
/// Cannon that always faces the ball and fires bursts of missiles after a random delay.
/// </summary>
public class FireMissileLauncher : MonoBehaviour
{
    public GameObject fireMissle;
    public float maxMissileLaunchFreq = 10.0f;
    public float minMissileLaunchFreq = 5.0f;
    public float missleInARow = 5.0f;
    public float missleLaunchSpeed = 0.05f;
    [Range(3500, 6000)]
    public float missleSpeed = 4500;

    private GameObject createdMissle;
    private float currentMissleDelay;
    private Vector3 dir;
    private float angle;
    // Start is called before the first frame update
    void Start()
    {
        // A new delay is chosen only after a missile fires, so a burst made while not playing
        // keeps the old delay.
        currentMissleDelay = Random.Range(minMissileLaunchFreq, maxMissileLaunchFreq);
        StartCoroutine(LaunchMissle());
    }

    // Update is called once per frame
    void Update()
    {
        LookAtBall();
    }
    //Starting fireMisslies with random delays and in random quantity
    private IEnumerator LaunchMissle()
    {
        while (true)
        {
            yield return new WaitForSeconds(currentMissleDelay);
            // missleInARow is a float, so a value such as 2.5 fires 3 missiles.
            for (int i = 0; i < missleInARow; i++)
            {
                if (GameManager.Instance.gameState == GameState.PLAYING)
                {
                    //Open fire effect
                    transform.DOPunchPosition(-transform.right, missleLaunchSpeed, 10, 1f);
                    //Sound effect
                    SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.CANNONFIRE);
                    //Creating missle
                    createdMissle = Instantiate(fireMissle, transform.position, Quaternion.identity);
                    //Shoot missle with predefined speed
                    createdMissle.GetComponent<Rigidbody2D>().AddForce(transform.right * missleSpeed);

                    //Randomize launce delay
                    currentMissleDelay = Random.Range(minMissileLaunchFreq, maxMissileLaunchFreq);
                    //Waiting for next round
                    yield return new WaitForSeconds(missleLaunchSpeed);
                }
            }

        }
    }
    //Looking at ball direction
    private void LookAtBall()
    {
        if (GameManager.Instance.ballController != null)
        {
            dir = GameManager.Instance.ballController.transform.position - transform.position;
            angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Turns the local right axis towards the ball; missiles are shot along that axis.
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }
}
