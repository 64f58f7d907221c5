/*
 * A missile that removes itself once the game state becomes FREEZE. When it reaches the ball it
 * spawns an explosion, destroys itself and, unless the fireball bonus is active, knocks the ball
 * away.
 */
using UnityEngine;

public class FireMissle : MonoBehaviour
{
    public GameObject explosion;
    Rigidbody2D thisRigidBody;
    GameObject collidedGameobject;

    void Awake()
    {
        thisRigidBody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.gameState == GameState.FREEZE)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Ball"))
        {
            collidedGameobject = collision.gameObject;
            //Push back in collide 
            if (!GameManager.Instance.bonusManager.isFireBallBonusActive)
            {
                // Velocity is 20 times the offset from missile to ball, so a ball 0.5 units to the
                // right flies off at 10 units per second to the right.
                collidedGameobject.GetComponent<Rigidbody2D>().velocity = (collidedGameobject.transform.position - transform.position) * 20;
            }

            //Shoot effect and Destroy missle after collide to player
            Instantiate(explosion,transform.position,Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
