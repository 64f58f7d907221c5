/*
 * Each time the bonus is enabled it shows a random set of its four cannons. Every frame it then
 * stays centred on the ball and spins about it, until the ball reference is null or the game ends.
 * The ball reference is filled in OnEnable from GameManager and only read in Update.
 */
using UnityEngine;

public class CannonBonus : MonoBehaviour
{
    int randomCannonDice;
    public float cannonsRotationSpeed = 7.5f;
    public GameObject[] cannons;
    public GameObject parentBall;

    private void OnEnable()
    {
        // The integer overload gives 0 to 99, so the first branch covers 26 values (26%), the next
        // two 25% each and the last 24%.
        randomCannonDice = Random.Range(0, 100);

        if(randomCannonDice <= 25)
        {
            cannons[0].SetActive(false);
            cannons[1].SetActive(false);
            cannons[2].SetActive(false);
            cannons[3].SetActive(true);
        }
        else if(randomCannonDice <= 50)
        {
            cannons[0].SetActive(true);
            cannons[1].SetActive(true);
            cannons[2].SetActive(false);
            cannons[3].SetActive(false);
        }
        else if(randomCannonDice <= 75)
        {
            cannons[0].SetActive(true);
            cannons[1].SetActive(false);
            cannons[2].SetActive(true);
            cannons[3].SetActive(true);
        }
        else
        {
            cannons[0].SetActive(true);
            cannons[1].SetActive(true);
            cannons[2].SetActive(true);
            cannons[3].SetActive(true);
        }

        if(GameManager.Instance.ballController != null)
        {
            parentBall = GameManager.Instance.ballController.gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(parentBall == null || GameManager.Instance.isGameFinished)
        {
            gameObject.SetActive(false);
        }
        else if(parentBall != null)
        {
            gameObject.SetActive(true);
            transform.position = parentBall.transform.position;
            // The turn runs once per array entry, so with four entries and the default 7.5 the
            // bonus turns 30 degrees per frame.
            foreach (GameObject cannon in cannons)
            {
                transform.RotateAround(parentBall.transform.position, transform.forward, cannonsRotationSpeed);
            }
        }    
    }
}
