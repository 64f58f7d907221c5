/*
 * Drives an opponent that, during PLAYING, walks in straight legs along directions drawn from
 * moveStrictions, each leg stopping just short of whatever a collider-sized box cast hits.
 * MoveOpponent chooses the direction, DecleraMoving turns it into currentDestination, and Update
 * calls MovingProcess on each frame the Walk animation plays, interpolating from currentPosition
 * by animTimer. Hits from the ball, or from fire ammo on minions, raise currentHitCount; a boss
 * shows this in the shared boss life panel, and a minion flashes its own bar for one second. At
 * the death threshold the obstacle manager receives the object, and the public DeathEffectProcess
 * coroutine plays the Death animation before destroying it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class OpponentManager : MonoBehaviour {
	public Image bossLifeBar;
	public GameObject minionLifeBar;
	public GameObject minionLifeBarFront;
	public Animator characterAnimator;
	public int life = 5;
	public float animSpeed = 1f;
	/// <summary>
	/// Directions this opponent may walk; it needs at least one entry, because MoveOpponent always
	/// indexes it.
	/// </summary>
	public MoveDirection[] moveStrictions;
	private int moveStrictionsCount;
	private float properPosition;
	public bool isBoss;
	public ParticleSystem monsterDeadEffect;
	public GameObject monsterHitEffect;
    private CharacterAnimStates animCurrentState;
    private MoveDirection moveCurrentState = MoveDirection.Down;
    /// <summary>
    /// Index into moveStrictions; it is never set when there is a single entry, so it stays 0 and
    /// picks that entry.
    /// </summary>
    private int randomMoveDirection;
    /// <summary>
    /// Start and end of the current leg, fed to Vector3.Lerp in MovingProcess.
    /// </summary>
    private Vector3 currentDestination, currentPosition;
    /// <summary>
    /// Seconds since the current leg began; MoveOpponent resets it.
    /// </summary>
    private float animTimer;
	private bool isFirstTime = true;
	public int currentHitCount;
	/// <summary>
	/// World-space size: the collider size multiplied by the local scale.
	/// </summary>
	private float opponentWidth, opponentHeight;
	public bool isDead;
	private RaycastHit2D monsterBoundsRay;
	private Collider2D colliderResult;
	private bool isFirstMove = true;
	private Coroutine opponentGetHitCoroutine;
	private BoxCollider2D opponentCollider;
	/// <summary>
	/// Fetched only for bosses; its isBossDying flag changes the death threshold in OpponentGetHit.
	/// </summary>
	BossManager bossManager;
	void Start () {
        moveStrictionsCount = moveStrictions.Length;
		FindMonsterBounds ();
        if (isBoss)
        {
			bossManager = transform.GetComponent<BossManager> ();
			// Bosses animate at 2.5 times animSpeed and minions at 7.5 times, so with animSpeed 1
			// the speeds are 2.5 and 7.5.
			characterAnimator.speed = animSpeed * 2.5f;
			bossLifeBar = GameManager.Instance.inGameUIManager.bossLifePanel.bossLifeBar;
			GameManager.Instance.inGameUIManager.bossLifePanel.bossImage.sprite = GetComponent<SpriteRenderer> ().sprite;
			GameManager.Instance.inGameUIManager.bossLifePanel.gameObject.SetActive (true);
			SetBossLifeElements ();
        }
        else
        {
			minionLifeBar.SetActive (false);
			if (opponentGetHitCoroutine != null) {
				StopCoroutine (opponentGetHitCoroutine);
			}
			// Shows the minion's bar for one second at spawn; any earlier bar coroutine is stopped
			// first.
			opponentGetHitCoroutine = StartCoroutine (SetMinionElements ());
			characterAnimator.speed = animSpeed * 7.5f;
        }

		// The destination equals the position at start, so the first PLAYING frame finds the leg
		// finished and calls MoveOpponent.
		currentDestination = gameObject.transform.position;
		currentPosition = gameObject.transform.position;
        if (GameManager.Instance.obstacleManager.isObstaclesTrigger)
        {
            GetComponent<BoxCollider2D>().isTrigger = true;
        }
        else
        {
            GetComponent<BoxCollider2D>().isTrigger = false;
        }
    }

	void Update () {
        if (GameManager.Instance.gameState == GameState.PLAYING)
        {
            if (!isDead)
            {
                // On the first frame after entering or re-entering PLAYING, the Walk animation
                // starts.
                if (isFirstMove)
                {
                    ChangeAnimState(CharacterAnimStates.Walk);
                    isFirstMove = false;
                }
                // Looks for a collider in a box half the opponent's width and height; if it finds
                // something that is neither the ball nor this object, a new leg is chosen.
                colliderResult = Physics2D.OverlapBox(gameObject.transform.position, new Vector2(opponentWidth, opponentHeight) / 2, 0);
                if (!colliderResult.gameObject.tag.Equals("Ball") && colliderResult.gameObject != gameObject)
                {
                    MoveOpponent();
                }

                // Lerp clamps t at 1, so a finished leg lands exactly on currentDestination and a
                // new leg begins.
                if (gameObject.transform.position == currentDestination)
                {
                    MoveOpponent();
                }

                // Movement advances only while layer 0 is in the Walk state, so Impact or other
                // states freeze both the timer and the position.
                if (characterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Walk"))
                {
                    animTimer += Time.deltaTime;
                    MovingProcess();
                }

            }
        }
        else
        {
            // While paused, the opponent goes idle and its destination collapses to its position,
            // so play resumes with a fresh leg and a new Walk start.
            if (!GameManager.Instance.isGameFinished)
            {
                isFirstMove = true;
                characterAnimator.Play(CharacterAnimStates.Idle.ToString());
                currentDestination = gameObject.transform.position;
            }
            

        }

	}
	void OnTriggerEnter2D(Collider2D collision){
		if (collision.gameObject.tag.Equals ("Ball")) {
            SoundManager.Instance.PlaySound(InGameSoundTypes.OPPONENTHIT);
            OpponentGetHit (false);
		}else if (collision.gameObject.tag.Equals ("FireAmmo")) {
            if (!isBoss)
            {
                SoundManager.Instance.PlaySound(InGameSoundTypes.OPPONENTHIT);
                OpponentGetHit(true);
            }
		} else {
			MoveOpponent ();
		}
	}
	void OnCollisionEnter2D(Collision2D collision){
        if (collision.gameObject.tag.Equals("Ball"))
        {
            SoundManager.Instance.PlaySound(InGameSoundTypes.OPPONENTHIT);
            OpponentGetHit(false);
        }
        else if (collision.gameObject.layer != 10)
        {
            MoveOpponent();
        }
    }
	private void OpponentGetHit(bool isFireAmmo){
		if (!isDead) {
			Instantiate (monsterHitEffect, gameObject.transform.position, Quaternion.identity);
			// Fire ammo always deals one hit; the ball deals megaSpinDamage under mega or
			// destructive spin, otherwise one.
			if (isFireAmmo) {
				currentHitCount++;
			} else {
				if (GameManager.Instance.ballController.isMegaSpin || GameManager.Instance.ballController.isDestructiveSpin) {
					currentHitCount += GameManager.Instance.megaSpinDamage;
				} else {
					currentHitCount++;
				}
			}
			// With a BossManager whose isBossDying is false, death comes five hits early: life 12
			// dies at 7 hits. In every other case death comes when hits reach life.
			if (bossManager != null) {
				if (!bossManager.isBossDying) {
					if (currentHitCount + 5 >= life) {
						isDead = true;
						DeathProcess ();
					} else {
						GetHitProcess ();
					}
				} else {
					if (currentHitCount >= life) {
						isDead = true;
						DeathProcess ();
					} else {
						GetHitProcess ();
					}
				}
			} else {
				if (currentHitCount >= life) {
					isDead = true;
					DeathProcess ();
				} else {
					GetHitProcess ();
				}
			}

			if (isBoss) {
				SetBossLifeElements ();
			} else {
				// Restarting the coroutine on each hit keeps the minion bar up until one second
				// after the latest hit.
				if (opponentGetHitCoroutine != null) {
					StopCoroutine (opponentGetHitCoroutine);
				}
				opponentGetHitCoroutine = StartCoroutine (SetMinionElements ());
			}
		}
	}
	private void FindMonsterBounds ()
	{	
		opponentCollider = gameObject.GetComponent<BoxCollider2D> ();
		opponentWidth = opponentCollider.size.x * gameObject.transform.localScale.x;
		opponentHeight = opponentCollider.size.y * gameObject.transform.localScale.y;
	}
	IEnumerator SetMinionElements()
	{
		minionLifeBar.SetActive (true);
		// The front bar's x scale is the clamped remaining fraction: life 4 with 1 hit gives 0.75.
		minionLifeBarFront.transform.localScale = new Vector3 (Mathf.Clamp (life - currentHitCount, 0, life) * 1f / life, 1f, 1f);
		yield return new WaitForSeconds (1f);
		minionLifeBar.SetActive (false);
	}
	public void SetBossLifeElements()
	{
		bossLifeBar.fillAmount = Mathf.Clamp (life - currentHitCount, 0, life) * 1f / life;
	}
	void MoveOpponent()
	{
		// With one entry that direction is always used. Otherwise the first pick is random and
		// later picks are redrawn until they differ from the current direction. In both cases a
		// pick of Down made while below y 0 is redrawn until it is not Down.
		properPosition = 0;
		if (moveStrictionsCount == 1) {
			moveCurrentState = moveStrictions [0];
		} else {
			if (isFirstTime) {
				randomMoveDirection = Random.Range (0, moveStrictionsCount);
				moveCurrentState = moveStrictions [randomMoveDirection];
				if (moveCurrentState == MoveDirection.Down) {
					if (gameObject.transform.position.y < 0) {
						while (moveCurrentState == moveStrictions [randomMoveDirection]) {
							randomMoveDirection = Random.Range (0, moveStrictionsCount);
						}
						moveCurrentState = moveStrictions [randomMoveDirection];
					}
				}
				isFirstTime = false;
			} else {					
				while (moveCurrentState == moveStrictions [randomMoveDirection]) {
					randomMoveDirection = Random.Range (0, moveStrictionsCount);
				}
				moveCurrentState = moveStrictions [randomMoveDirection];
				if (moveCurrentState == MoveDirection.Down) {
					if (gameObject.transform.position.y < 0) {
						while (moveCurrentState == moveStrictions [randomMoveDirection]) {
							randomMoveDirection = Random.Range (0, moveStrictionsCount);
						}
						moveCurrentState = moveStrictions [randomMoveDirection];
					}
				}
			}
		}
        // Re-reads the chosen entry by index; the value matches each branch's pick, and with a
        // single entry the index is 0.
        moveCurrentState = moveStrictions[randomMoveDirection];
        // The timer reset and the new start position must follow DecleraMoving, so that
        // MovingProcess interpolates over the new leg from zero.
        animTimer = 0f;
        DecleraMoving();
		currentPosition = gameObject.transform.position;
    }
    /// <summary>
    /// Casts a collider-sized box in the chosen direction and stops 0.1 beyond half the opponent's
    /// size from the hit point. Example: moving Down with height 1 and a hit at y -3 gives -3 + 0.5
    /// + 0.1 = -2.4, which is then raised to 0.
    /// </summary>
    void DecleraMoving()
    {
        switch (moveCurrentState)
        {
            case MoveDirection.Down:
                monsterBoundsRay = Physics2D.BoxCast(gameObject.transform.position, new Vector2(opponentWidth, opponentHeight), 0, -gameObject.transform.up);
                properPosition = monsterBoundsRay.point.y;
                currentDestination = new Vector3(gameObject.transform.position.x, properPosition + opponentHeight / 2 + 0.1f, gameObject.transform.position.z);

                // Down legs never end below y 0, matching MoveOpponent's avoidance of Down in that
                // region.
                if (currentDestination.y < 0)
                {
                    currentDestination = new Vector3(currentDestination.x, 0, currentDestination.z);
                }
                break;
            case MoveDirection.Up:
                monsterBoundsRay = Physics2D.BoxCast(gameObject.transform.position, new Vector2(opponentWidth, opponentHeight), 0, gameObject.transform.up);
                properPosition = monsterBoundsRay.point.y;
                currentDestination = new Vector3(gameObject.transform.position.x, properPosition - opponentHeight / 2 - 0.1f, gameObject.transform.position.z);
                break;
            case MoveDirection.Left:
                monsterBoundsRay = Physics2D.BoxCast(gameObject.transform.position, new Vector2(opponentWidth, opponentHeight), 0, -gameObject.transform.right);
                properPosition = monsterBoundsRay.point.x;
                currentDestination = new Vector3(properPosition + opponentWidth / 2 + 0.1f, gameObject.transform.position.y, gameObject.transform.position.z);

                break;
            case MoveDirection.Right:
                monsterBoundsRay = Physics2D.BoxCast(gameObject.transform.position, new Vector2(opponentWidth, opponentHeight), 0, gameObject.transform.right);
                properPosition = monsterBoundsRay.point.x;
                currentDestination = new Vector3(properPosition - opponentWidth / 2 - 0.1f, gameObject.transform.position.y, gameObject.transform.position.z);
                break;
        }

    }
    void MovingProcess()

    {
		// t grows as animTimer times animSpeed divided by leg length, so animSpeed acts as units
		// per second: a 4-unit leg at speed 1 takes 4 seconds.
		gameObject.transform.position = Vector3.Lerp (currentPosition, currentDestination, animTimer / Vector2.Distance(currentPosition,currentDestination) * animSpeed);
    }

	/// <summary>
	/// The collider is disabled, a boss's sprite is hidden only when its BossManager is not dying,
	/// and the particles are detached so they outlive the object. After one frame, so that the
	/// Death state is current, the coroutine waits out that clip's length and then destroys the
	/// object.
	/// </summary>
	public IEnumerator DeathEffectProcess()
	{
		gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		if (bossManager != null) {
			if (!bossManager.isBossDying) {
				gameObject.GetComponent<SpriteRenderer> ().enabled = false;
			}
		}
        if (monsterDeadEffect != null)
        {
            monsterDeadEffect.transform.parent = null;
            monsterDeadEffect.gameObject.SetActive(true);
        }
        ChangeAnimState(CharacterAnimStates.Death);
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (characterAnimator.GetCurrentAnimatorStateInfo (0).length);
		Destroy (gameObject);
	}

	private void DeathProcess ()
	{
        // Bosses and minions differ only in the last flag passed to the obstacle manager.
        if (isBoss)
        {
			GameManager.Instance.obstacleManager.DestoryGameObject (gameObject, true, true);
        }
        else
        {
			GameManager.Instance.obstacleManager.DestoryGameObject (gameObject, true,false);
        }

    }
	private void GetHitProcess()
	{
		ChangeAnimState (CharacterAnimStates.Impact);
	}
    /// <summary>
    /// Records the state and plays the animator state of the same name from its start on the
    /// default layer.
    /// </summary>
    public void ChangeAnimState(CharacterAnimStates nextAnimState)
    {
        animCurrentState = nextAnimState;

        switch (nextAnimState)
        {
            case CharacterAnimStates.Attack:
                characterAnimator.Play(CharacterAnimStates.Attack.ToString(), -1, 0f);
                break;
            case CharacterAnimStates.Death:
                characterAnimator.Play(CharacterAnimStates.Death.ToString(), -1, 0);
                break;
            case CharacterAnimStates.Idle:
                characterAnimator.Play(CharacterAnimStates.Idle.ToString(), -1, 0);
                break;
            case CharacterAnimStates.Impact:
                characterAnimator.Play(CharacterAnimStates.Impact.ToString(), -1, 0);
                break;
            case CharacterAnimStates.Walk:
                characterAnimator.Play(CharacterAnimStates.Walk.ToString(), -1, 0);
                break;
        }
    }

}
