using UnityEngine;

public class IceAreaManager : MonoBehaviour
{
	BallController currentBall;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	private void OnTriggerEnter2D(Collider2D collision) {
		if (collision.tag.Equals("Ball")) {
			currentBall = collision.gameObject.GetComponent<BallController>();
			// Only a ball moving upward is frozen; falling or resting balls pass through.
			if (currentBall.ballRigidbody.velocity.y > 0) {
				StartCoroutine(currentBall.FreezeBall());
			}
		}
	}
}
