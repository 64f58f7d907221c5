/*
 * Runs one brick in a ball-and-brick level. Start sets a hit threshold from the brick type.
 * Collision and trigger handlers then add damage based on the ball's active spin mode, and the
 * brick is removed through the obstacle manager once the count reaches that threshold. A hit
 * punches this brick and, through box casts in the hit direction, the bricks lined up behind it.
 * Bomb and spin hits call ExplodeBrick on the other bricks in a square area. Lock overlays track
 * the hits, and some types run coroutines that fire cannons or slide the brick down.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BrickManager : MonoBehaviour
{
	/// <summary>
	/// SetBrickSprite picks one entry at random, so this must be non-empty for bricks tagged
	/// "brick" that reach that pick.
	/// </summary>
	public Sprite[] brickSprites;

	/// <summary>
	/// Start replaces brickMoveForce with a tenth of the brick width; brickAnimationDuration is the
	/// punch length in seconds.
	/// </summary>
	private float brickMoveForce = 0.2f, brickAnimationDuration = 0.2f;

	public SpriteRenderer brickCurrentSprite;

	/// <summary>
	/// UpdateBrickSprite toggles these overlays to show hit progress. fourthLock may be left
	/// unassigned because every use is null-checked, but doubleLock and tripleLock are used
	/// directly.
	/// </summary>
	public GameObject fourthLock, doubleLock, tripleLock;

	/// <summary>
	/// Chooses the overlay mapping in UpdateBrickSprite: true keys on hits already taken, false
	/// keys on hits remaining.
	/// </summary>
	public bool isReverseChangingSprites;

	[Header ("For Bricks that spawns monster")]
	public GameObject[] monstersAfterDestroyed;

	public GameObject monsterAfterDestroyedEffect;

	[Space]

	public GameObject brickBreakEffect, brickExplosionEffect, brickCannon;

	/// <summary>
	/// Seconds between shots in BeginThrowingCannons; the first shot also waits a full interval.
	/// </summary>
	public float cannonFreq = 5;
	private GameObject createdCannon;

	//types of brick
	public ObstacleType obstacleType;

	/// <summary>
	/// InitializeObstacleVariables overwrites this for every type its switch lists, so an inspector
	/// value survives only for types the switch does not list.
	/// </summary>
	public int totalCollisionToDestroy;

	//for cheking if col occured to prevent multiple col
	private bool isMovingAccordingToCollision;

	//for cheking if brick is destroyed
	private bool isBrickDestroyed, isBrickExploded;

	private GameObject createdEffect;

	//collided point 
	private CollisionPoint currentColPoint;

	/// <summary>
	/// World width of the brick, used for punch strength, cast sizes, blast area, cannon offset and
	/// slide step. It stays 0 for a brick without a parent.
	/// </summary>
	private float brickWidth;


	private RaycastHit2D hit, hitForBombEffect = new RaycastHit2D (), hitForSpinningCollisionDetections;

	private Collider2D[] megaSpinHits;

	private Vector2 diference;
	private float sign, angle;
	/// <summary>
	/// Accumulated hits or damage, compared against totalCollisionToDestroy.
	/// </summary>
	private int currentCollision;
	private MovingBrick movingBrick;

	private int randomSpriteNumber;

	public bool isSlidingDown;

	/// <summary>
	/// Target local Y for the next slide step, never below -0.975.
	/// </summary>
	private float dest;

	private RaycastHit2D hitBelow;

	void Awake ()
	{
		
	}

	// Use this for initialization
	void Start ()
	{
		StartCoroutine (AnimateBrick ());
		// The thresholds have to be set here before any hit arrives. AnimateBrick, started just
		// above, reads only obstacleType, which the inspector has already supplied.
		InitializeObstacleVariables (obstacleType);

		if (gameObject.transform.parent != null) {
			// Example: sprite width 1, local scale 0.5 and parent scale 2 give a world width of 1.
			brickWidth = gameObject.GetComponent<SpriteRenderer> ().sprite.bounds.size.x * gameObject.transform.localScale.x * gameObject.transform.parent.localScale.x;
		}

		// A width of 1.2, for example, gives a punch offset of 0.12.
		brickMoveForce = brickWidth / 10;

		if (GameManager.Instance.obstacleManager != null) {
			// With triggers on, ball contacts go to OnTriggerEnter2D instead of
			// OnCollisionEnter2D, and that path uses different damage rules.
			if (GameManager.Instance.obstacleManager.isObstaclesTrigger) {
				GetComponent<BoxCollider2D> ().isTrigger = true;
			} else {
				GetComponent<BoxCollider2D> ().isTrigger = false;
			}
		}

		if (isSlidingDown) {
			StartCoroutine (BeginSliding ());
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// The blasts of one hit all run within a frame, so from the next frame on later explosions
		// can damage the brick again.
		isBrickExploded = false;
	}

	/// <summary>
	/// Reaching the hit count marks the brick destroyed, except SHIFTCURRENT, whose removal is left
	/// to its parent. Below the count, the destroyed flag is cleared and the lock overlays are
	/// refreshed.
	/// </summary>
	public bool CheckIfObstacleDestroyed ()
	{
		// A SHIFTCURRENT brick never sets the flag here, so this returns false for it even past
		// the threshold, and the caller's removal branch is skipped.
		if (currentCollision >= totalCollisionToDestroy) {
			if (obstacleType == ObstacleType.BOMB) {
				SoundManager.Instance.PlaySound (InGameSoundTypes.BOMBEXPLOSIONSOUND);
			}
			if (obstacleType != ObstacleType.SHIFTCURRENT) {
				isBrickDestroyed = true;
			}
		} else {
			isBrickDestroyed = false;
			// Overlays refresh only while hits remain; a destroyed brick keeps its last overlay
			// state.
			UpdateBrickSprite ();
		}
		return isBrickDestroyed;
	}


	/// <summary>
	/// Punches this brick away from the hit side. Before that, it passes the same side to the brick
	/// found by the box cast in that direction, so a touching row shakes together. Neighbours run
	/// the destruction check too, but their counts are not raised, so they break only if already at
	/// their threshold.
	/// </summary>
	public void ShakeGameObjectAndCheckOther (CollisionPoint collisionPoint)
	{
		// Completes any running tweens on this transform, including the rotation shake, so a new
		// punch starts from rest instead of stacking offsets.
		gameObject.transform.DOComplete ();
		hit = InitializeRaycast2D (gameObject, collisionPoint);

		if (!isMovingAccordingToCollision) {

			isMovingAccordingToCollision = true;

			// The tween calls return immediately, so the whole chain of neighbours is walked
			// inside this single call.
			if (hit.collider != null && hit.collider.tag.Equals ("brick")) {
				hit.collider.GetComponent<BrickManager> ().ShakeGameObjectAndCheckOther (collisionPoint);
			}

			switch (collisionPoint) {
			case CollisionPoint.FROMBOTTOM:
				// Arguments are offset, duration, vibrato 10, elasticity 1 and no snapping. A hit
				// from below pushes up (+y), away from the ball.
				gameObject.transform.DOPunchPosition (new Vector3 (0, brickMoveForce, 0), brickAnimationDuration, 10, 1f, false);
				break;
			case CollisionPoint.FROMLEFT:
				gameObject.transform.DOPunchPosition (new Vector3 (brickMoveForce, 0, 0), brickAnimationDuration, 10, 1f, false);
				break;
			case CollisionPoint.FROMRIGHT:
				gameObject.transform.DOPunchPosition (new Vector3 (-brickMoveForce, 0, 0), brickAnimationDuration, 10, 1f, false);
				break;
			case CollisionPoint.FROMTOP:
				gameObject.transform.DOPunchPosition (new Vector3 (0, -brickMoveForce, 0), brickAnimationDuration, 10, 1f, false);
				break;
			}

			isMovingAccordingToCollision = false;
		}
		DestoryGameObjectIfDestoryed (false);
	}

	/// <summary>
	/// isExploded only chooses the explosion effect over the break effect. Removal is routed by
	/// type: UNDESTRUCTIBLE has its own manager method, the shift types only log, and every other
	/// type goes through DestoryGameObject.
	/// </summary>
	public void DestoryGameObjectIfDestoryed (bool isExploded)
	{
		//check if brick destroyed 
		if (CheckIfObstacleDestroyed ()) {

			if (obstacleType == ObstacleType.BONUS) {
				// The bonus spawns at the brick's position moved -2 on z.
				GameManager.Instance.bonusManager.GetRandomBonus (gameObject.transform.position - new Vector3 (0, 0, 2));
			}

			if (monstersAfterDestroyed.Length > 0) {
				int spawnCount = 0;
				foreach (var item in monstersAfterDestroyed) {
					Instantiate (monsterAfterDestroyedEffect, gameObject.transform.position, Quaternion.identity);
					Instantiate (item, gameObject.transform.position, Quaternion.identity);
					spawnCount++;
				}
				GameManager.Instance.obstacleManager.IncreaseTotalOpponents (spawnCount);
			} else {
				if (isExploded) {
					createdEffect = Instantiate (brickExplosionEffect, Vector3.zero, Quaternion.identity);
				} else {
					createdEffect = Instantiate (brickBreakEffect, Vector3.zero, Quaternion.identity);
				}
				// The effect is placed at the brick position moved -0.1 on z.
				createdEffect.transform.position = gameObject.transform.position - new Vector3 (0, 0, 0.1f);
			}
			if (obstacleType == ObstacleType.UNDESTRUCTIBLE) {
				GameManager.Instance.obstacleManager.DestroyUndestructible (gameObject);
			} else if (obstacleType == ObstacleType.SHIFTCURRENT || obstacleType == ObstacleType.SHIFTUNDESTRUCTABLE) {
				Debug.Log ("Control next shifting brick");
			} else {
				GameManager.Instance.obstacleManager.DestoryGameObject (gameObject, false, false);
			}
		}
	}

	/// <summary>
	/// A brick explodes at most once until the next frame's Update clears isBrickExploded. This
	/// stops overlapping blast areas, including bomb chains that reach back to it, from stacking
	/// damage in one hit.
	/// </summary>
	public void ExplodeBrick (int damage)
	{
		if (!isBrickExploded) {
			isBrickExploded = true;

			CheckInvisibleBrick ();
			currentCollision += damage;
			if (obstacleType == ObstacleType.BOMB) {
				// A bomb hit by a blast then blasts its own area (1 width, 2 damage), so adjacent
				// bombs cascade; the per-frame flag ends cycles.
				DestructiveEffect (1, 2);
			}
			DestoryGameObjectIfDestoryed (true);
		}
	}

	/// <summary>
	/// Only "Ball" contacts count. The camera shakes for mega or destructive spin even when the
	/// brick is already destroyed.
	/// </summary>
	private void OnCollisionEnter2D (Collision2D collision)
	{
		if (collision.transform.tag.Equals ("Ball")) {
			if (GameManager.Instance.ballController.isMegaSpin) {
				GameManager.Instance.playerController.ShakeCamera (true);
			} else if (GameManager.Instance.ballController.isDestructiveSpin) {
				GameManager.Instance.playerController.ShakeCamera (false);
			}
			//don`t do anything if gameobject already destroyed
			if (!isBrickDestroyed) {
				if (obstacleType == ObstacleType.BOMB) {
					// The flag is set before the blast so that neighbouring bombs blasting back
					// cannot call ExplodeBrick on this bomb again this frame. Adding the full
					// threshold guarantees destruction.
					isBrickExploded = true;
					DestructiveEffect (1, 2);
					currentCollision += totalCollisionToDestroy;
					SoundManager.Instance.PlaySound (InGameSoundTypes.BOMBEXPLOSIONSOUND);
					DestoryGameObjectIfDestoryed (true);
				} else if (obstacleType == ObstacleType.UNDESTRUCTIBLE) {
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
					// Counts 1 per hit whatever the spin, so 20 plain hits break an UNDESTRUCTIBLE
					// brick.
					currentCollision++;
					ShakeGameObjectAndCheckOther (Return2Dside (collision));
				} else if (obstacleType == ObstacleType.SHIFTCURRENT) {
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
					// No damage is counted and no punch happens; the parent decides what to do.
					transform.parent.GetComponent<ShiftBrickParent> ().CheckCondition ();
				} else {
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
					CheckInvisibleBrick ();
					// Priority is mega, then destructive, then normal spin, then 1. Mega spin
					// blasts 2 widths around with 3 damage per neighbour, on top of this brick's
					// own megaSpinDamage.
					if (GameManager.Instance.ballController.isMegaSpin) {
						DestructiveEffect (2, 3);
						currentCollision += GameManager.Instance.megaSpinDamage;
						collision.gameObject.GetComponent<BallController> ().InstantiateMegaSpinTouchImage ();
					} else if (GameManager.Instance.ballController.isDestructiveSpin) {
						DestructiveEffect (1, 2);
						currentCollision += GameManager.Instance.destructiveSpinDamage;
						collision.gameObject.GetComponent<BallController> ().InstantiateDestructiveSpinTouchImage (gameObject);
					} else if (GameManager.Instance.ballController.isNormalSpin) {
						DestructiveEffect (1, 1);
						currentCollision += GameManager.Instance.normalSpinDamage;
					} else {
						currentCollision++;
					}
					ShakeGameObjectAndCheckOther (Return2Dside (collision));
				}
			}
		}
	}

	private void InstantiateLifeBonusIfNeeded ()
	{
		if (obstacleType != ObstacleType.BONUS)
			if (GameManager.Instance.ballController.isMegaSpin) {
				if (!GameManager.Instance.isBonusLevel) {
					// The chance in percent is 10 plus level/10 plus deaths/2, each truncated.
					// Level 35 with 3 deaths gives 10+3+1, which is 14 percent.
					if (Random.Range (0, 100) < (10 + (int)(GameManager.Instance.currentLevel / 10.0f) + (int)(GameManager.Instance.currentLevelDeathCount / 2.0f))) {
						if (GameConstants.Instance.CurrentLife < GameConstants.Instance.MaxLife) {
							// Uses index 4 of bonuses and spawns it only while current life is
							// below the maximum.
							GameManager.Instance.bonusManager.chosenBonus = GameManager.Instance.bonusManager.bonuses [4];
							GameManager.Instance.bonusManager.InstantiateBonus (transform.position);
						}
					}
				}
			}
	}

	private void OnTriggerEnter2D (Collider2D collision)
	{
		// A BrickDestroyer contact is consumed and sets the count to the threshold, so the check
		// at the end removes the brick. This runs even if the brick is already flagged destroyed.
		if (collision.transform.tag.Equals ("BrickDestroyer") && obstacleType != ObstacleType.UNDESTRUCTIBLE) {
			if (obstacleType == ObstacleType.SHIFTCURRENT) {
				transform.parent.GetComponent<ShiftBrickParent> ().CheckCondition ();
			} else {
				Destroy (collision.gameObject);
				currentCollision = totalCollisionToDestroy;
			}
		}

		if (collision.transform.tag.Equals ("Ball") || collision.transform.tag.Equals ("FireAmmo") || collision.transform.tag.Equals ("CannonBonus")) {
			if (collision.transform.tag.Equals ("FireAmmo")) {
				// FireAmmo is destroyed on contact even when the brick is already destroyed.
				Destroy (collision.gameObject);
			}
			//don`t do anything if gameobject already destroyed
			if (!isBrickDestroyed) {
				if (obstacleType == ObstacleType.BOMB) {
					DestructiveEffect (1, 2);
					currentCollision += totalCollisionToDestroy;
					SoundManager.Instance.PlaySound (InGameSoundTypes.BOMBEXPLOSIONSOUND);
				} else if (obstacleType == ObstacleType.UNDESTRUCTIBLE) {
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
					currentCollision ++;
				} else if (obstacleType == ObstacleType.SHIFTUNDESTRUCTABLE) {
					// Sound only, with no count; the 10000 threshold is never approached by this
					// path.
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
				} else if (obstacleType == ObstacleType.SHIFTCURRENT) {
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
					transform.parent.GetComponent<ShiftBrickParent> ().CheckCondition ();
				} else {
					SoundManager.Instance.PlaySound (InGameSoundTypes.BRICK);
					CheckInvisibleBrick ();
					// Order here is FireAmmo 1, then mega spin, then the fire ball bonus (which
					// also uses megaSpinDamage), then destructive spin, then 1. There is no
					// normal-spin branch and no area blast on this path.
					if (collision.transform.tag.Equals ("FireAmmo")) {
						currentCollision += 1;
					} else if (GameManager.Instance.ballController.isMegaSpin) {
						currentCollision += GameManager.Instance.megaSpinDamage;
					} else if (GameManager.Instance.bonusManager.isFireBallBonusActive) {
						currentCollision += GameManager.Instance.megaSpinDamage;
					} else if (GameManager.Instance.ballController.isDestructiveSpin) {
						currentCollision += GameManager.Instance.destructiveSpinDamage;
					} else {
						currentCollision += 1;
					}
				}
			}
		}
		// Runs for every trigger contact, whatever the tag, and just re-checks the current count.
		DestoryGameObjectIfDestoryed (false);
	}

	private void DestructiveEffect (int areaEffect, int damage)
	{
		// The square spans areaEffect widths each way from the centre. With width 1 and areaEffect
		// 2, it is a 4 by 4 box reaching two neighbours out on each side.
		megaSpinHits = Physics2D.OverlapAreaAll (new Vector2 (gameObject.transform.position.x - (areaEffect * brickWidth), gameObject.transform.position.y + (areaEffect * brickWidth)), new Vector2 (gameObject.transform.position.x + (areaEffect * brickWidth), gameObject.transform.position.y - (areaEffect * brickWidth)));

		foreach (var item in megaSpinHits) {
			// Skips this brick and any collider without a BrickManager; each brick found applies
			// its own once-per-frame guard.
			if (item.gameObject != gameObject && item.gameObject.GetComponent <BrickManager> () != null) {
				item.gameObject.GetComponent<BrickManager> ().ExplodeBrick (damage);
			}
		}
	}

	/// <summary>
	/// Sets the brick sprite.
	/// </summary>
	private void SetBrickSprite ()
	{
		// Only bricks tagged "brick" get a random sprite, and lightning and laser-beam bricks are
		// left as they are.
		if (transform.tag.Equals ("brick") && obstacleType != ObstacleType.LIGHNINGBRICK && obstacleType != ObstacleType.LASERBEAMBRICK) {
			randomSpriteNumber = Random.Range (0, brickSprites.Length);
			brickCurrentSprite.sprite = brickSprites [randomSpriteNumber];
		}
	}

	/// <summary>
    /// Updates the brick sprite.
    /// </summary>
	private void UpdateBrickSprite ()
	{
		if (transform.tag.Equals ("brick") && obstacleType != ObstacleType.INVISIBLE && obstacleType != ObstacleType.LIGHNINGBRICK && obstacleType != ObstacleType.LASERBEAMBRICK) {
			if (isReverseChangingSprites) {
				// Keyed on hits taken: 0 shows no overlay, 1 shows double, 2 shows double and
				// triple, and 3 shows all three. Other counts leave the overlays unchanged.
				switch (currentCollision) {
				case 3:
					doubleLock.SetActive (true);
					tripleLock.SetActive (true);
					if (fourthLock != null) {
						fourthLock.SetActive (true);
					}
					break;
				case 2:
					doubleLock.SetActive (true);
					tripleLock.SetActive (true);
					if (fourthLock != null) {
						fourthLock.SetActive (false);
					}
					break;
				case 1:
					doubleLock.SetActive (true);
					tripleLock.SetActive (false);
					if (fourthLock != null) {
						fourthLock.SetActive (false);
					}
					break;
				case 0:
					doubleLock.SetActive (false);
					tripleLock.SetActive (false);
					if (fourthLock != null) {
						fourthLock.SetActive (false);
					}
					break;
				}
			} else {
				// Keyed on hits remaining: 4 shows fourth, 3 triple, 2 double and 1 none. An
				// ICEBRICK (threshold 4) after one hit has 3 remaining, so only tripleLock shows.
				// Larger remainders match no case.
				switch (totalCollisionToDestroy - currentCollision) {
				case 4:
					if (fourthLock != null) {
						fourthLock.SetActive (true);
					}
					doubleLock.SetActive (false);
					tripleLock.SetActive (false);
					break;
				case 3:
					if (fourthLock != null) {
						fourthLock.SetActive (false);
					}
					doubleLock.SetActive (false);
					tripleLock.SetActive (true);
					break;
				case 2:
					if (fourthLock != null) {
						fourthLock.SetActive (false);
					}
					doubleLock.SetActive (true);
					tripleLock.SetActive (false);
					break;
				case 1:
					if (fourthLock != null) {
						fourthLock.SetActive (false);
					}
					doubleLock.SetActive (false);
					tripleLock.SetActive (false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Classifies the hit side from the centres, not the contact point. It takes the angle between
	/// +x and the brick-to-ball vector and makes it negative when the ball is lower. A ball at
	/// (0,1) relative gives 90, so FROMTOP; at (-1,-0.2) it gives about -168.7, so FROMLEFT.
	/// Exactly 45 falls into FROMTOP and -45 into FROMBOTTOM.
	/// </summary>
	private CollisionPoint Return2Dside (Collision2D collision)
	{
		diference = new Vector2 (collision.gameObject.transform.position.x, collision.gameObject.transform.position.y) - new Vector2 (gameObject.transform.position.x, gameObject.transform.position.y);
		sign = new Vector2 (collision.gameObject.transform.position.x, collision.gameObject.transform.position.y).y < new Vector2 (gameObject.transform.position.x, gameObject.transform.position.y).y ? -1 : 1;           // Calculate sign
		angle = Vector2.Angle (Vector2.right, diference) * sign;

		if (angle > -45 && angle < 45) {
			currentColPoint = CollisionPoint.FROMRIGHT;
		} else if (angle >= 45 && angle < 135) {
			currentColPoint = CollisionPoint.FROMTOP;
		} else if (angle <= -45 && angle > -135) {
			currentColPoint = CollisionPoint.FROMBOTTOM;
		} else {
			currentColPoint = CollisionPoint.FROMLEFT;
		}

		return currentColPoint;
	}

	/// <summary>
	/// Casts a box of side half the width, for one width, away from the hit side; a hit from below
	/// casts upward. It starts at this brick's centre, so it may return this brick, which the
	/// recursion guard handles.
	/// </summary>
	private RaycastHit2D InitializeRaycast2D (GameObject orginGameObject, CollisionPoint collisionPoint)
	{
		switch (collisionPoint) {
		case CollisionPoint.FROMBOTTOM:
			return Physics2D.BoxCast (orginGameObject.transform.position, new Vector2 (brickWidth, brickWidth) / 2, 0.0f, orginGameObject.transform.up, brickWidth);
		case CollisionPoint.FROMLEFT:
			return Physics2D.BoxCast (orginGameObject.transform.position, new Vector2 (brickWidth, brickWidth) / 2, 0.0f, orginGameObject.transform.right, brickWidth);
		case CollisionPoint.FROMRIGHT:
			return Physics2D.BoxCast (orginGameObject.transform.position, new Vector2 (brickWidth, brickWidth) / 2, 0.0f, -orginGameObject.transform.right, brickWidth);
		case CollisionPoint.FROMTOP:
			return Physics2D.BoxCast (orginGameObject.transform.position, new Vector2 (brickWidth, brickWidth) / 2, 0.0f, -orginGameObject.transform.up, brickWidth);
		default:
			// For any other side value, the previous hit is returned unchanged.
			return hit;
		}
	}

	private void CheckInvisibleBrick ()
	{
		if (obstacleType == ObstacleType.INVISIBLE) {
			gameObject.GetComponent<SpriteRenderer> ().enabled = true;
		}
	}

	/// <summary>
	/// Shots during pauses in the game timer are skipped, not queued. Each cannon spawns one width
	/// below the centre and moves along -transform.up at 2 units per second.
	/// </summary>
	private IEnumerator BeginThrowingCannons ()
	{
		while (true) {
			
			yield return new WaitForSeconds (cannonFreq);
			if (GameManager.Instance.isCountingTime) {
				createdCannon = Instantiate (brickCannon, this.gameObject.transform.position - new Vector3 (0, brickWidth, 0), Quaternion.identity);
				createdCannon.GetComponent<Rigidbody2D> ().velocity = -transform.up * 2.0f;
			}
		}
	}

	private void InitializeObstacleVariables (ObstacleType currentObstacleType)
	{
		switch (currentObstacleType) {
		case ObstacleType.SINGLE:
			totalCollisionToDestroy = 1;
			break;
		case ObstacleType.DOUBLE:
			totalCollisionToDestroy = 2;
			break;
		case ObstacleType.TRIPLE:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.INVISIBLE:
			// The brick stays visible in the level editing scenes and in level-designer mode so it
			// can still be placed.
			if (!SceneManager.GetActiveScene ().name.Equals ("LevelGenerator")) {
				if (!SceneManager.GetActiveScene ().name.Equals ("LevelDesigner")) {
					if (!GameManager.Instance.levelDesigner) {
						gameObject.GetComponent<SpriteRenderer> ().enabled = false;
					}
				}
			}
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.BOMB:
			totalCollisionToDestroy = 1;
			break;
		case ObstacleType.BONUS:
			totalCollisionToDestroy = 1;
			break;
		case ObstacleType.LIGHNINGBRICK:
			totalCollisionToDestroy = 1;
			break;
		case ObstacleType.TOPBREAKABLE:
			totalCollisionToDestroy = 1;
			break;
		case ObstacleType.CANNON:
			// Cannons fire only outside the two editing scenes.
			if (!SceneManager.GetActiveScene ().name.Equals ("LevelGenerator")) {
				if (!SceneManager.GetActiveScene ().name.Equals ("LevelDesigner")) {
					StartCoroutine (BeginThrowingCannons ());
				}
			}
			totalCollisionToDestroy = 2;
			break;
		case ObstacleType.SINGLEMONSTER:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.DOUBLEMONSTER:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.TRIPLEMONSTER:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.WINDBRICK:
			totalCollisionToDestroy = 2;
			break;
		case ObstacleType.UNDESTRUCTIBLE:
			totalCollisionToDestroy = 20;
			break;
		case ObstacleType.ICEBRICK:
			totalCollisionToDestroy = 4;
			break;
		case ObstacleType.FIREBRICK:
			totalCollisionToDestroy = 4;
			break;
		case ObstacleType.SPACEBRICK:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.SATELLITEBRICK:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.SPACESPAWNERBRICK:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.SPACESCALINGBRICK:
			totalCollisionToDestroy = 3;
			break;
		case ObstacleType.SHIFTUNDESTRUCTABLE:
			totalCollisionToDestroy = 10000;
			break;
		case ObstacleType.SHIFTCURRENT:
			totalCollisionToDestroy = 1;
			break;
		case ObstacleType.LASERBEAMBRICK:
			totalCollisionToDestroy = 1;
			break;
		}

		// Shift types keep their assigned sprite. UpdateBrickSprite runs here with zero hits so
		// the overlays start in their initial state.
		if (obstacleType != ObstacleType.SHIFTCURRENT && obstacleType != ObstacleType.SHIFTUNDESTRUCTABLE) {
			SetBrickSprite ();
			UpdateBrickSprite ();
		}

	}

	private IEnumerator AnimateBrick ()
	{
		// Every second a one-second rotation shake starts, with strength 10 degrees, vibrato 2,
		// randomness 90 and fade-out. Ice bricks and level-designer mode skip it, and the
		// coroutine then ends at once.
		if (obstacleType != ObstacleType.ICEBRICK && !GameManager.Instance.isLevelDesigner) {
			while (true) {
				transform.DOShakeRotation (1, 10f, 2, 90, true);
				yield return new WaitForSeconds(1f);
			}
		}
	}

	/// <summary>
	/// Seconds between slide attempts.
	/// </summary>
	public float slidingRate = 2f;

	private IEnumerator BeginSliding ()
	{
		yield return new WaitForSeconds (2f);

		// Set once before the loop, so a blocked step keeps the same target and retries it.
		// Example: start y 1 and width 0.5 give steps to 0.5, 0, -0.5, then the clamp at -0.975.
		dest = transform.localPosition.y - brickWidth;

		if (dest <= -0.975f) {
			dest = -0.975f;
		}

		while (true) {
			
			// Sliding stops for good once the brick's local Y has reached the floor value.
			if (transform.localPosition.y <= -0.975f) {
				break;
			}
			
			yield return new WaitForSeconds (slidingRate);
			if (GameManager.Instance.isCountingTime) {
				hitBelow =  Physics2D.BoxCast (transform.position, new Vector2 (brickWidth, brickWidth) / 2, 0.0f, Vector3.down, brickWidth);

				// A RaycastHit2D converts to false when nothing was hit. A hit on an object named
				// "Top" also lets the brick move.
				if (hitBelow == false || hitBelow.transform.name.Equals ("Top")) {

					transform.DOLocalMoveY (dest, 0.5f);

					dest -= brickWidth;

					if (dest <= -0.975f) {
						dest = -0.975f;
					}
				}
			}
		}
	}
}
