/*
 * A rock that destroys itself 4 seconds after Start, or sooner when a Ball-tagged collider enters
 * its trigger, in which case it leaves an explosion effect at its position.
 */
using UnityEngine;

public class SpaceRock : MonoBehaviour
{
    public GameObject explosionEffect;
    GameObject collidedGameobject;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(this.gameObject, 4f);
    }

    // Update is called once per frame
    void Update()
    {

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Ball"))
        {
            Instantiate(explosionEffect, this.transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}
