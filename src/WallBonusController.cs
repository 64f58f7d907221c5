/*
 * When a Ball-tagged object collides with this object, asks GameManager's bonusManager, if one
 * exists, to deactivate the wall.
 */
using UnityEngine;

public class WallBonusController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Ball"))
        {
            if (GameManager.Instance.bonusManager != null)
            {
                GameManager.Instance.bonusManager.DeactivateWall();
            }
        }
    }

}
