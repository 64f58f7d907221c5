using DG.Tweening;
using System.Collections;
using UnityEngine;
/// <summary>
/// Every 5 seconds while playing, spins the cannon by a random amount and shoots fireballs while it
/// turns.
/// </summary>
public class FireCircleController : MonoBehaviour
{
    public GameObject fireBall;
    bool isCastingFireBall = false;
    GameObject createdFireBall;
    float randomSpinVal = 180;
    float randomDuration = 1;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(ChaosSpin());
    }

    // Update is called once per frame
    void Update()
    {
    }
    //Spinning with random degree and spining time fire cannon
    private IEnumerator ChaosSpin()
    {
        while (true)
        {
            // The 5 second wait comes after any spin, so one cycle lasts 5 seconds plus the spin
            // time.
            yield return new WaitForSeconds(5f);
            if (GameManager.Instance.gameState == GameState.PLAYING)
            {
                //Required spinning in 14.400 degree because have to break cannon angular velocity (Circle rotate 360*40)
                randomSpinVal = UnityEngine.Random.Range(-14400f, 14400f);
                randomDuration = UnityEngine.Random.Range(1f, 3f);
                //Rotating cannon with random challenging values
                transform.DORotate(new Vector3(0, 0, randomSpinVal), randomDuration, RotateMode.FastBeyond360);
                isCastingFireBall = true;
                //Casting firebals while rotating
                StartCoroutine(CastFireBall());
                //Waiting spinning end
                yield return new WaitForSeconds(randomDuration);
                //Disable casting
                isCastingFireBall = false;
            }
        }
    }
    //Casting fireball from cannon
    private IEnumerator CastFireBall()
    {
        //Creating fireballs
        createdFireBall = Instantiate(fireBall, transform.position, Quaternion.identity);
        //Shooting
        createdFireBall.GetComponent<Rigidbody2D>().AddForce(transform.right * 100);
        // Shots come every third of the spin time, so each spin fires three or four fireballs.
        yield return new WaitForSeconds(randomDuration / 3);
        if (GameManager.Instance.gameState == GameState.PLAYING && isCastingFireBall)
        {
            //Same process endlessly
            StartCoroutine(CastFireBall());
        }
    }
}
