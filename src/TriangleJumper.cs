/*
 * A bumper that can spin. It throws any Ball that hits it straight away from the contact point at
 * jumpEffect speed, plays a sound, and punches its own position the opposite way.
 */
using UnityEngine;
using DG.Tweening;

public class TriangleJumper : MonoBehaviour
{
    public bool isRotating;
    [Range(5f, 25f)]
    public float jumpEffect = 15f;
    public float rotationSpeed = 1f;
    GameObject currentCollidedBall;
    Vector2 forceVector = Vector2.zero;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (isRotating)
        {
            this.transform.Rotate(new Vector3(0, 0, rotationSpeed));
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.Equals("Ball"))
        {
            SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.JUMPERTRIANGLE);
            // DOComplete finishes any running punch first, so quick repeat hits don't stack
            // position offsets.
            transform.DOComplete();
            currentCollidedBall = collision.gameObject;
            // The direction runs from the first contact point to the ball's centre and is
            // normalised. For a ball at (0, 1) with contact at (0, 0), the direction is (0, 1), so
            // the default jumpEffect sets the velocity to (0, 15), replacing the old velocity. The
            // bumper then punches 0.2 units the other way.
            forceVector = (new Vector2(currentCollidedBall.transform.position.x, currentCollidedBall.transform.position.y) - collision.contacts[0].point).normalized;
            currentCollidedBall.GetComponent<BallController>().ballRigidbody.velocity = forceVector * jumpEffect;
            transform.DOPunchPosition(-forceVector / 5, .5f, 3, 1, false);
        }
    }
}
