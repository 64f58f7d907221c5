/*
 * While the game state is PLAYING, the boss tweens back and forth between the screen borders,
 * fires a spell at a random point on the player's row every spellCastingFreq seconds, and in timed
 * bursts draws a line to the ball while pushing it away. Start links the boss to GameManager's
 * boss life panel and ball rigidbody, then launches three endless coroutines: a scale bounce, a
 * one-hit life regain and the beam cycle. Ball contact raises currentHitCount through
 * OpponentGetHit, which redraws the life bar and, at the death threshold, passes the object to the
 * obstacle manager. When play pauses without the game finishing, Update switches the beam off and
 * drops the pending spell.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
/// <summary>
/// A boss that patrols left and right, casts spells toward the player's row, regains life over time
/// and pushes the ball away with a beam.
/// </summary>
public class Act6Boss : MonoBehaviour {
	public Image bossLifeBar;
	public ParticleSystem monsterDeadEffect;
	public GameObject monsterHitEffect;
	public Animator bossAnimator;
	public int life = 5;
	public float animSpeed = 5f;
	public int currentHitCount;
	public bool isDead;
	/// <summary>
	/// When false, the boss dies five hits early and its sprite is hidden on teardown; the default
	/// true uses the plain threshold.
	/// </summary>
	public bool isBossDying = true;
	/// <summary>
	/// Set for the length of one MoveBoss leg so Update starts only one tween at a time.
	/// </summary>
	private bool isMoving;
	public float spellCastingFreq = 2f;
	private float spellTimer;
	public GameObject spell;
	private GameObject createdSpell;
	private Vector3 spellDestination;
	private Rigidbody2D ballRB;
	private bool isMovingRight = true;
	public float spellSpeed = 3f;
	public float refreshLifeTreshold = 10f;
	/// <summary>
	/// Seconds of waiting before each 3-second beam, so with 7 a full beam cycle lasts 10 seconds.
	/// </summary>
	public float sonicBeamTreshold = 7f;
	private LineRenderer sonicBeamLR;
	private bool isSonicBeam;
	private Coroutine moveBossCoroutine;
	private Tween moveTween;
	private Vector3 startingScale;

	void Start () {
		bossAnimator = GetComponent<Animator> ();
		// Captured before BounceBoss starts, so every bounce returns to the original size.
		startingScale = transform.localScale;
		StartCoroutine (BounceBoss ());
		bossLifeBar = GameManager.Instance.inGameUIManager.bossLifePanel.bossLifeBar;
		ballRB = GameManager.Instance.ballController.ballRigidbody;
		sonicBeamLR = GetComponentInChildren<LineRenderer> ();
		// Hidden until the SonicBeam coroutine first turns it on.
		sonicBeamLR.gameObject.SetActive (false);
		GameManager.Instance.inGameUIManager.bossLifePanel.bossImage.sprite = GetComponent<SpriteRenderer> ().sprite;
		GameManager.Instance.inGameUIManager.bossLifePanel.gameObject.SetActive (true);
		SetBossLifeElements ();
		// Mirrors the obstacle manager's trigger setting; the ball is then handled by
		// OnTriggerEnter2D or by OnCollisionEnter2D, and both routes do the same thing.
		if (GameManager.Instance.obstacleManager.isObstaclesTrigger) {
			GetComponent<BoxCollider2D> ().isTrigger = true;
		} else {
			GetComponent<BoxCollider2D> ().isTrigger = false;
		}
		StartCoroutine (RefreshLife ());
		StartCoroutine (SonicBeam ());

	}

	void Update () {	
		if(GameManager.Instance.gameState == GameState.PLAYING){
			if (!isDead) {
				if (!isMoving) {
					moveBossCoroutine = StartCoroutine (MoveBoss ());
				}
			}
			if (isSonicBeam) {
				// Re-reads the ball rigidbody when the stored one is missing or destroyed, since
				// the ball object can be replaced.
				if (!ballRB) {
					ballRB = GameManager.Instance.ballController.ballRigidbody;
				}
				sonicBeamLR.SetPosition (0, transform.position);
				sonicBeamLR.SetPosition (1, ballRB.gameObject.transform.position);
				// Applies a force of 15 along the line from the boss toward the ball, scaled by the
				// frame's share of a physics step so its size does not depend on frame rate.
				ballRB.AddForce ((ballRB.gameObject.transform.position - transform.position).normalized*15f*Time.deltaTime/Time.fixedDeltaTime);
			}

			spellTimer += Time.deltaTime;
			// CastSpell resets the timer, so with spellCastingFreq 2 a spell leaves about every 2
			// seconds of play.
			if (spellTimer >= spellCastingFreq) {
				CastSpell ();
			}

		}else{
			// createdSpell holds only the latest spell, so only that one is destroyed; the timer
			// reset gives the next play phase a full interval.
			if (!GameManager.Instance.isGameFinished) {
				ActivateSonicBeam (false);
				Destroy (createdSpell);
				spellTimer = 0;
			}
		}
	}
	void OnTriggerEnter2D(Collider2D collision){
		if(collision.gameObject.tag.Equals("Ball")){
            SoundManager.Instance.PlaySound(InGameSoundTypes.OPPONENTHIT);
            OpponentGetHit();
		}
	}
	void OnCollisionEnter2D(Collision2D collision){
		if(collision.gameObject.tag.Equals("Ball")){
            SoundManager.Instance.PlaySound(InGameSoundTypes.OPPONENTHIT);
            OpponentGetHit();
		}
	}

	private void OpponentGetHit(){
		if (!isDead) {
			bossAnimator.Play ("Act6BossGetHit");
			Instantiate (monsterHitEffect, gameObject.transform.position, Quaternion.identity);
			// Mega or destructive spin adds megaSpinDamage at once; any other ball hit adds one.
			if (GameManager.Instance.ballController.isMegaSpin || GameManager.Instance.ballController.isDestructiveSpin) {
				currentHitCount += GameManager.Instance.megaSpinDamage;
			} else {
				currentHitCount++;
			}
			// Without isBossDying the boss falls five hits early: with life 20 it dies at 15 hits,
			// and with life 5 it dies on the first.
			if (!isBossDying) {
				if (currentHitCount + 5 >= life) {
					isDead = true;
					DeathProcess ();
				} else {
					Debug.Log ("Get Hit Process");
				}
			} else {
				if (currentHitCount >= life) {
					isDead = true;
					DeathProcess ();
				} else {
					Debug.Log ("Get Hit Process");
				}
			}

			SetBossLifeElements ();
		}				
	}
	public void SetBossLifeElements()
	{
		// The remaining hits are clamped into 0..life, and multiplying by 1f forces float
		// division: life 5 with 2 hits gives 0.6.
		bossLifeBar.fillAmount = Mathf.Clamp (life - currentHitCount, 0, life) * 1f / life;
	}
	public void DeathEffectProcess()
	{
		// The collider is disabled first so that no further hits register during teardown.
		gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		if(!isBossDying){
			gameObject.GetComponent<SpriteRenderer> ().enabled = false;
		}
		if (monsterDeadEffect != null)
		{
			// Unparenting keeps the death particles alive after Destroy removes the boss.
			monsterDeadEffect.transform.parent = null;
			monsterDeadEffect.gameObject.SetActive(true);
		}
		Destroy (gameObject);
	}

	private void DeathProcess ()
	{
		GameManager.Instance.obstacleManager.DestoryGameObject (gameObject, true, true);
	}

	IEnumerator RefreshLife()
	{
		
		while (true) {
			yield return new WaitForSeconds (refreshLifeTreshold);
			// Regains one hit only while GameManager is counting time, every refreshLifeTreshold
			// seconds, and never below zero hits.
			if (GameManager.Instance.isCountingTime) {
				if (currentHitCount > 0) {
					currentHitCount--;
					SetBossLifeElements ();
				}
			}
		}
	}
	/// <summary>
	/// animSpeed is used as the leg duration in seconds: the boss tweens toward a border inset by
	/// one unit, flips direction, and clears isMoving after the same time so Update can start the
	/// next leg.
	/// </summary>
	IEnumerator MoveBoss()
	{
		isMoving = true;
		if (isMovingRight) {
			moveTween = transform.DOMoveX (GameManager.Instance.screenBorders.usableXRight-1f, animSpeed);
		} else {
			moveTween = transform.DOMoveX (GameManager.Instance.screenBorders.usableXLeft+1f, animSpeed);
		}
		isMovingRight = !isMovingRight;
		yield return new WaitForSeconds (animSpeed);
		isMoving = false;
	}
	void CastSpell()
	{
		spellTimer = 0;
		// The target x is random between the screen points, y is the player's height and z is -1;
		// normalizing makes the spell's speed spellSpeed whatever the distance.
		spellDestination = new Vector3 (Random.Range(GameManager.Instance.screenLeftPoint,GameManager.Instance.screenRightPoint), GameManager.Instance.playerController.transform.position.y, -1f);
		createdSpell = Instantiate (spell, gameObject.transform.position, Quaternion.identity);
		createdSpell.GetComponent<Rigidbody2D>().velocity = (spellDestination - gameObject.transform.position).normalized * spellSpeed;
	}
	/// <summary>
	/// Squashes the boss by 0.1 in Y and 0.05 in X over one second, then restores it over the next,
	/// giving a two-second loop.
	/// </summary>
	IEnumerator BounceBoss()
	{
		while (true) {
			transform.DOScaleY (startingScale.y - .1f, 1f);
			transform.DOScaleX (startingScale.x - .05f, 1f);
			yield return new WaitForSeconds (1f);

			transform.DOScaleY (startingScale.y, 1f);
			transform.DOScaleX (startingScale.x, 1f);
			yield return new WaitForSeconds (1f);
		}
	}
	IEnumerator SonicBeam()
	{
		while (true) {
			yield return new WaitForSeconds (sonicBeamTreshold);
			// Outside PLAYING this round is skipped and the wait starts again; otherwise the beam
			// stays on for three seconds.
			if (GameManager.Instance.gameState == GameState.PLAYING) {
				ActivateSonicBeam (true);			
				yield return new WaitForSeconds (3f);
				ActivateSonicBeam (false);
			}
		}
	}
	/// <summary>
	/// Keeps the beam's visibility and the flag Update reads in step.
	/// </summary>
	private void ActivateSonicBeam(bool isActive){
		sonicBeamLR.gameObject.SetActive (isActive);
		isSonicBeam = isActive;
	}
}
