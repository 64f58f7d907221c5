/*
 * Runs a boss's behaviour, which depends on the act chosen in bossType. Update counts up a spell
 * timer while the game is playing, and CastSpell fires projectiles once that timer passes
 * spellCastingFreq. Start launches looping coroutines for some acts: RefreshLife or DrainLife
 * lower the boss's hit count on opponentManager, and BeginScaling shrinks and regrows the boss. In
 * ACT2, ball hits spawn extra monsters. DrainLife later consumes those monsters, and
 * CheckMonsterCount sets how many may exist.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BossManager : MonoBehaviour
{
    public BossType bossType;
    public OpponentManager opponentManager;

    public GameObject monsterToCreate;
    public GameObject monsterSpawnEffect;
    public GameObject monsterDrainEffect;
    /// <summary>
    /// Holds the last monster DrainLife picked; it keeps that reference between ticks.
    /// </summary>
    GameObject selectedMonsterToDrainLife;

    public int totalMonsterCreate = 10;
    int currentMonsterCountOnScreen;
    /// <summary>
    /// Seconds between ticks of RefreshLife and DrainLife.
    /// </summary>
    public int drainLifeTreshold = 10;

    float randomXPosOfCreatedMonster;

    public bool isBossDying = true;
    public bool canAttack;

    /// <summary>
    /// Seconds since the last cast; CastSpell resets it to zero in every branch.
    /// </summary>
    float spellTimer;
    public float spellCastingFreq = 2.0f;
    public GameObject spell;
    public float spellSpeed = 3.0f;
    GameObject createdSpell;

    Vector3 spellDestination;

    /// <summary>
    /// The boss's x scale when Start runs, which BeginScaling uses as its full size.
    /// </summary>
    float startingScale;

    /// <summary>
    /// ACT5 records startingScale before BeginScaling starts, because that coroutine divides it on
    /// its first step. ACT1 starts no coroutine.
    /// </summary>
    void Start()
    {
        switch (bossType)
        {
            case BossType.ACT1:
                break;
            case BossType.ACT2:
                StartCoroutine(DrainLife());
                break;
            case BossType.ACT3:
            case BossType.ACT4:
                StartCoroutine(RefreshLife());
                break;
            case BossType.ACT5:
                startingScale = transform.localScale.x;
                StartCoroutine(BeginScaling());
                StartCoroutine(RefreshLife());
                break;
            case BossType.ACT6:
                StartCoroutine(RefreshLife());
                break;
            default:
                break;
        }
    }

    void Update()
    {
        if (GameManager.Instance.gameState == GameState.PLAYING)
        {
            spellTimer += Time.deltaTime;

            if (spellTimer >= spellCastingFreq && canAttack)
            {
                CastSpell();
            }
        }
        else
        {
            // Outside the PLAYING state, unless the game has finished, the tracked spell is
            // removed and the timer restarts. createdSpell refers only to the most recently
            // instantiated spell.
            if (!GameManager.Instance.isGameFinished)
            {
                Destroy(createdSpell);
                spellTimer = 0;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        switch (bossType)
        {
            case BossType.ACT1:
                break;
            case BossType.ACT2:
                // Spawns only when a Ball hits and fewer than 10 tagged monsters exist besides the
                // one CheckMonsterCount subtracts.
                if (collision.gameObject.tag.Equals("Ball") && CheckMonsterCount() < 10)
                {
                    // Spawns only while the boss still has hits left before reaching its life
                    // value.
                    if (opponentManager.currentHitCount < opponentManager.life)
                    {
                        // The offset stays one unit inside each screen edge, but it is added to
                        // the boss's own position, so the spawn point is relative to the boss
                        // rather than to the screen.
                        randomXPosOfCreatedMonster = UnityEngine.Random.Range(GameManager.Instance.screenLeftPoint + 1f, GameManager.Instance.screenRightPoint - 1f);
                        Instantiate(monsterToCreate, gameObject.transform.position + new Vector3(randomXPosOfCreatedMonster, -2, 0), Quaternion.identity);
                        Instantiate(monsterSpawnEffect, gameObject.transform.position + new Vector3(randomXPosOfCreatedMonster, -2, 0), Quaternion.identity);
                        // Recounts opponents so the total includes the new monster.
                        GameManager.Instance.obstacleManager.CalculateTotalOpponents();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// In the level designer the coroutine ends at once. Otherwise each 20 second cycle tweens to a
    /// fifth of startingScale over 5 s and hides bossPlanet at 3 s. At 10 s it restores full scale
    /// over 1 s and shows the planet, then waits 10 s. With startingScale 2, the boss shrinks to
    /// 0.4.
    /// </summary>
    IEnumerator BeginScaling()
    {
        if (!GameManager.Instance.isLevelDesigner)
        {
            while (true)
            {
                this.transform.DOScale(startingScale / 5, 5.0f);
                yield return new WaitForSeconds(3.0f);
                bossPlanet.SetActive(false);
                yield return new WaitForSeconds(7.0f);
                this.transform.DOScale(startingScale, 1.0f);
                bossPlanet.SetActive(true);
                yield return new WaitForSeconds(10.0f);
            }
        }
    }

    /// <summary>
    /// Waits first, so the first heal comes drainLifeTreshold seconds after Start. Each tick while
    /// time is counting removes one taken hit, never going below zero, and refreshes the life
    /// display.
    /// </summary>
    IEnumerator RefreshLife()
    {
        while (true)
        {
            yield return new WaitForSeconds(drainLifeTreshold);
            if (GameManager.Instance.isCountingTime)
            {
                if(opponentManager.currentHitCount > 0)
                {
                    opponentManager.currentHitCount--;
                    opponentManager.SetBossLifeElements();
                }
            }
        }
    }

    /// <summary>
    /// Unlike RefreshLife, the check runs before the wait, so a drain can happen on the first
    /// frame.
    /// </summary>
    IEnumerator DrainLife()
    {
        while (true)
        {
            if (GameManager.Instance.isCountingTime)
            {
                if (CheckMonsterCount() > 0)
                {
                    // Takes the first tagged object that is not the boss itself.
                    foreach (var item in GameObject.FindGameObjectsWithTag("Monster"))
                    {
                        if(item != this.gameObject)
                        {
                            selectedMonsterToDrainLife = item;
                            break;
                        }
                    }
                    // If every tagged object was the boss, this holds whatever was chosen on an
                    // earlier tick.
                    if(selectedMonsterToDrainLife != this.gameObject)
                    {
                        if (!selectedMonsterToDrainLife.GetComponent<OpponentManager>().isDead)
                        {
                            Instantiate(monsterDrainEffect, selectedMonsterToDrainLife.transform.position, Quaternion.identity);
                            // The monster is destroyed whether or not the boss has hits to
                            // restore; the heal below happens only when currentHitCount is above
                            // zero.
                            Destroy(selectedMonsterToDrainLife);

                            if (opponentManager.currentHitCount > 0)
                            {
                                opponentManager.currentHitCount--;
                                opponentManager.SetBossLifeElements();
                                GameManager.Instance.obstacleManager.CalculateTotalOpponents();
                            }
                        }
                    }
                }
            }
            yield return new WaitForSeconds(drainLifeTreshold);
        }
    }

    /// <summary>
    /// Returns the number of objects tagged Monster minus one. With 4 tagged objects it returns 3,
    /// and with none it returns -1, which passes the &lt; 10 spawn check but fails DrainLife's &gt;
    /// 0 check.
    /// </summary>
    int CheckMonsterCount()
    {
        currentMonsterCountOnScreen = GameObject.FindGameObjectsWithTag("Monster").Length;
        currentMonsterCountOnScreen = currentMonsterCountOnScreen - 1;

        return currentMonsterCountOnScreen;
    }

    /// <summary>
    /// Shown and hidden by BeginScaling.
    /// </summary>
    public GameObject bossPlanet;

    /// <summary>
    /// Each aimed spell flies from the boss at spellSpeed along the normalized direction to its
    /// target. With an offset of (3,-4) and speed 3, the unit vector is (0.6,-0.8), so the velocity
    /// is (1.8,-2.4).
    /// </summary>
    void CastSpell()
    {
        // ACT1, ACT2 and ACT3 each fire one spell straight at the player's current position.
        if (bossType == BossType.ACT1)
        {
            spellTimer = 0;
            opponentManager.ChangeAnimState(CharacterAnimStates.Attack);
            createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
            createdSpell.GetComponent<Rigidbody2D>().velocity = (GameManager.Instance.playerController.transform.position - gameObject.transform.position).normalized * spellSpeed;
        }
        else if (bossType == BossType.ACT2)
        {
            spellTimer = 0;
            opponentManager.ChangeAnimState(CharacterAnimStates.Attack);
            createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
            createdSpell.GetComponent<Rigidbody2D>().velocity = (GameManager.Instance.playerController.transform.position - gameObject.transform.position).normalized * spellSpeed;
        }
        else if(bossType == BossType.ACT3)
        {
            spellTimer = 0;
            opponentManager.ChangeAnimState(CharacterAnimStates.Attack);
            createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
            createdSpell.GetComponent<Rigidbody2D>().velocity = (GameManager.Instance.playerController.transform.position - gameObject.transform.position).normalized * spellSpeed;
        }
        else if (bossType == BossType.ACT4)
        {
            spellTimer = 0;
            opponentManager.ChangeAnimState(CharacterAnimStates.Attack);
            // ACT4 fires three spells, each aimed at a random x between the screen edges at the
            // player's height. Because the target's z of -1 differs from the boss's z, the
            // direction is not purely in the x-y plane.
            for (int i = 0; i < 3; i++)
            {
                spellDestination = new Vector3(UnityEngine.Random.Range(GameManager.Instance.screenLeftPoint, GameManager.Instance.screenRightPoint), GameManager.Instance.playerController.transform.position.y, -1);
                createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
                createdSpell.GetComponent<Rigidbody2D>().velocity = (spellDestination - gameObject.transform.position).normalized * spellSpeed;
            }
        }
        else if (bossType == BossType.ACT5)
        {
            spellTimer = 0;
            opponentManager.ChangeAnimState(CharacterAnimStates.Attack);
            // ACT5 fires two spells at random points along the player's height.
            for (int i = 0; i < 2; i++)
            {
                spellDestination = new Vector3(UnityEngine.Random.Range(GameManager.Instance.screenLeftPoint, GameManager.Instance.screenRightPoint), GameManager.Instance.playerController.transform.position.y, -1);
                createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
                createdSpell.GetComponent<Rigidbody2D>().velocity = (spellDestination - gameObject.transform.position).normalized * spellSpeed;
            }
        }
        else if (bossType == BossType.ACT6)
        {
            // ACT6 fires a single randomly aimed spell and does not switch to the attack
            // animation.
            spellTimer = 0;
            spellDestination = new Vector3(UnityEngine.Random.Range(GameManager.Instance.screenLeftPoint, GameManager.Instance.screenRightPoint), GameManager.Instance.playerController.transform.position.y, -1);
            createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
            createdSpell.GetComponent<Rigidbody2D>().velocity = (spellDestination - gameObject.transform.position).normalized * spellSpeed;
        }
        else
        {
            // Any other BossType value fires two randomly aimed spells, the same as ACT5.
            spellTimer = 0;
            opponentManager.ChangeAnimState(CharacterAnimStates.Attack);
            for (int i = 0; i < 2; i++)
            {
                spellDestination = new Vector3(UnityEngine.Random.Range(GameManager.Instance.screenLeftPoint, GameManager.Instance.screenRightPoint), GameManager.Instance.playerController.transform.position.y, -1);
                createdSpell = Instantiate(spell, gameObject.transform.position, Quaternion.identity);
                createdSpell.GetComponent<Rigidbody2D>().velocity = (spellDestination - gameObject.transform.position).normalized * spellSpeed;
            }
        }
    }
}
