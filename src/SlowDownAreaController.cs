/*
 * Acts on bodies that enter or leave its trigger while moving down or standing still, and ignores
 * CannonBonus and anything without a Rigidbody2D. Balls are told through BallController. Bonus
 * objects have their gravity scale divided by 1000 and their velocity divided by 4 on entry, and
 * the same factors are multiplied back on exit. Other objects, except InteractiveBrick, are
 * destroyed on entry with an explosion.
 */
using UnityEngine;

public class SlowDownAreaController : MonoBehaviour
{
    public GameObject slowDownExplosion;
    Rigidbody2D collidedRigidBody;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.tag.Equals("CannonBonus"))
        {
            if (collision.GetComponent<Rigidbody2D>() != null)
            {
                collidedRigidBody = collision.GetComponent<Rigidbody2D>();
                // A body moving up, with positive y velocity, is ignored on entry and on exit
                // alike.
                if (collidedRigidBody.velocity.y <= 0)
                {
                    if (collision.tag.Equals("Ball"))
                    {
                        collision.gameObject.GetComponent<BallController>().BallInSlowDownArea();
                    }
                    else if(!collision.tag.Equals("Bonus") && !collision.tag.Equals("InteractiveBrick"))
                    {
                        Instantiate(slowDownExplosion, collision.transform.position, Quaternion.identity);
                        Destroy(collision.gameObject);
                    }
                    else if(!collision.tag.Equals("InteractiveBrick"))
                    {
                        // A gravity scale of zero is left unchanged.
                        if (collidedRigidBody.gravityScale != 0)
                        {
                            collidedRigidBody.gravityScale /= 1000f;
                        }
                        collidedRigidBody.velocity /= 4;
                    }
                }
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.tag.Equals("CannonBonus"))
        {
            if (collision.GetComponent<Rigidbody2D>() != null)
            {
                collidedRigidBody = collision.GetComponent<Rigidbody2D>();
                // The restore is also gated on downward or zero velocity, so a Bonus that leaves
                // while moving up keeps its reduced gravity and speed.
                if (collidedRigidBody.velocity.y <= 0)
                {
                    if (collision.tag.Equals("Ball"))
                    {
                        collision.gameObject.GetComponent<BallController>().BallOutsideSlowDownArea();
                    }
                    else if(!collision.tag.Equals("InteractiveBrick"))
                    {
                        collidedRigidBody = collision.GetComponent<Rigidbody2D>();
                        if (collidedRigidBody.gravityScale != 0)
                        {
                            collidedRigidBody.gravityScale *= 1000f;
                        }
                        collidedRigidBody.velocity *= 4;
                    }
                }
            }
        }
    }
}
