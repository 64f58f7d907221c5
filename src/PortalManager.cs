using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PortalManager : MonoBehaviour
{
	public PortalManager linkedPortal;
	private Vector2 throwingVector;
	private bool isMoveBegin;
	private Vector2 ballCurrentVelocity;
	private Vector3 ballStartingScale;
	private BallController currentBall;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.isGameFinished) {
			Destroy(gameObject);
		}
    }
	private void OnTriggerEnter2D(Collider2D collision) {
		switch (collision.tag) {
			case "Ball":
				// One teleport at a time per portal; balls that enter while it runs are ignored.
				if (!isMoveBegin) {
					//Calculating throwing vector to initial push out of the linked portal.
					currentBall = collision.GetComponent<BallController>();
					ballCurrentVelocity = currentBall.ballRigidbody.velocity;
					// The velocity is flipped and forced to point downward; x is then boosted by a
					// quarter: with (2, -3) as input, the result is (-2.5, -3).
					ballCurrentVelocity *= -1;
					if (ballCurrentVelocity.y>=0f) {
						ballCurrentVelocity *= -1;
					}
					ballCurrentVelocity = new Vector2(ballCurrentVelocity.x * 1.25f, ballCurrentVelocity.y);
					// Only the direction of this vector is used later, so dividing by force does
					// not change the result.
					throwingVector = ballCurrentVelocity / currentBall.force;

					currentBall.BeginPortalEffect();
					StartCoroutine(PortalEffectBegin(currentBall));
				}
				break;
		}
	}
	IEnumerator PortalEffectBegin(BallController currBall) {
		//Process for moving currBall to linkedPortal;
		isMoveBegin = true;
		ballStartingScale = currBall.transform.localScale;
		//After scaling ball to zero and moving to this portals center, moving ball to linkedPortal &
		//throwing it in throwingVector's direction.
		currBall.transform.DOScale(0, .5f);
		currBall.transform.DOMove(new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, currBall.transform.position.z), 0.5f);
		yield return new WaitForSeconds(.5f);
		// The ball may be destroyed during the half-second shrink.
		if (currBall!=null) {
			//Moving ball to connectedPortal:
			currBall.transform.position = linkedPortal.transform.position - new Vector3(0f, .5f, 0f);
			currBall.transform.localScale = ballStartingScale;
			currBall.EndPortalEffect();
			// A ball that enters at rest is pushed straight down.
			if (throwingVector.normalized.x == 0 && throwingVector.normalized.y==0) {
				currBall.ApplyForce(Vector3.down);
			} else {
			currBall.ApplyForce(throwingVector.normalized);
			}
		}
		isMoveBegin = false;
	}
}
