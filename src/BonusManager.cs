/*
 * Rolls a random bonus for a position, spawns its pickup prefab, and runs each bonus's effect once
 * it is applied. GetRandomBonus asks GenerateNewBonus for an index, spawns bonuses[index] and
 * returns the matching BonusTypes, setting bonusTime for the fire-ammo, fireball and slowdown
 * kinds. Timed effects run as coroutines kept in the public IEnumerator fields, so a repeat
 * activation stops the running instance and starts a fresh one. When the player loses,
 * StopCoroutines halts them and each effect is undone by hand. While playing, Update applies a
 * bonus pre-selected on GameManager once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class BonusManager : MonoBehaviour
{
    /// <summary>
    /// Durations in seconds. The fireball and fire-ammo coroutines wait on bonusTime, which is
    /// copied from these, while the slowdown coroutine reads slowDownTime directly.
    /// </summary>
    public float fireBallTime = 10;
    public float slowDownTime = 10;
    public float fireAmmoTime = 5;
    /// <summary>
    /// Serves both as the fade step in seconds and as a factor in the per-step decrement. Each 0.2
    /// s step removes 0.2 * start / 3 = start / 15 of the rate, so the emission empties in about 15
    /// steps, or 3 seconds, which matches particleDecreaseStartingTime.
    /// </summary>
    float particleDecreaseRate = 0.2f;
    float particleDecreaseStartingTime = 3;
    /// <summary>
    /// Indices must line up with the switch in GetRandomBonus: 0 fire ammo, 1 fireball, 2 slowdown,
    /// 3 tiny bar, 4 life, 5 triple ball, 6 random bomb, 7 maxi bar, 8 shield, 9 helper cannon, 10
    /// wall. An index above 10 from the full-array roll falls to the default case.
    /// </summary>
    public GameObject[] bonuses;
    public GameObject chosenBonus;
    int randomBonusNumber;
    int bonusLenght;
    /// <summary>
    /// Shared by the fireball and fire-ammo coroutines. Each reads it when it starts, so it must be
    /// set before the matching Activate call.
    /// </summary>
    public float bonusTime;

    public GameObject createdBall;
    public GameObject ball;

    public GameObject createdBomb;
    public GameObject bomb;

    public GameObject bonusBombEffect;
    GameObject spawnedBonusBombEffect;

    /// <summary>
    /// Set by RandomBombActivated and read by ReplaceBrickWithBomb, so it has to be assigned before
    /// each replacement.
    /// </summary>
    int randomBrickToBeReplaced;
    GameObject brickToBeReplaced;

    public GameObject wall;

    public GameObject cannonBonus;

    public ParticleSystem slowDownParticle;

    /// <summary>
    /// Emission rate captured when a slowdown starts. The fade uses it as its baseline and restores
    /// it when the fade ends.
    /// </summary>
    float startingEmissionRate;
    /// <summary>
    /// Writing rateOverTime through this module changes the slowDownParticle system it was fetched
    /// from.
    /// </summary>
    ParticleSystem.EmissionModule slowDownEmissionModule;

    public GameObject slowDownArea;

    public GameObject lifeImageToBeInstantiated;

    public ParticleSystem fireballBonusEffect;
    public GameObject createdFireballBonusEffect;

    public GameObject fireAmmo;
    GameObject createdFireAmmo;

    public bool isFireBallBonusActive;
    public bool isSlowDownBonusActive;
    public bool isFireAmmoBonusActive;

    /// <summary>
    /// The exact instances are kept so that StopCoroutine can halt the run that is going now before
    /// a new one replaces it.
    /// </summary>
    public IEnumerator fireAmmoCoroutine;
    public IEnumerator ammoCretionCoroutine;
    public IEnumerator fireBallCoroutine;
    public IEnumerator slowDownCoroutine;
    public IEnumerator increaseLifeCoroutine;
    public IEnumerator helperCannonsCoroutine;

    /// <summary>
    /// Each list gives every listed index equal odds. Index 4 (LIFE) and 8 (SHIELD) are both left
    /// out of the first list, 8 is left out of bonusesWithLife, and 4 is left out of
    /// bonusesWithShield. With 10 entries, each bonus in bonusesWithLife has a 1 in 10 chance.
    /// </summary>
    int[] bonusesWithoutLifeOrShield = new int[] { 0, 1, 2, 3, 5, 6, 7, 9, 10};

    int[] bonusesWithLife = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 9, 10};

    int[] bonusesWithShield = new int[] { 0, 1, 2, 3, 5, 6, 7, 8, 9, 10 };

    // Start is called before the first frame update
    void Start()
    {
        // Upper bound for the full roll; Random.Range with ints excludes it, so the rolls run from
        // 0 to Length - 1.
        bonusLenght = bonuses.Length;
    }

    // Update is called once per frame
    void Update()
    {
        // A pre-selected bonus is applied only in the PLAYING state. ActivatePreBonus clears the
        // flag, so it fires on a single frame.
        if (GameManager.Instance.gameState == GameState.PLAYING) {
            if (GameManager.Instance.isPreBonusSelected) {
                ActivatePreBonus();
            }
        }
    }

    /// <summary>
    /// Uses whatever chosenBonus holds, so GetRandomBonus sets it first.
    /// </summary>
    public void InstantiateBonus(Vector3 position)
    {
        Instantiate(chosenBonus, position, Quaternion.identity);
    }

    /// <summary>
    /// For example, a roll of 2 spawns bonuses[2], sets bonusTime to slowDownTime and returns
    /// SLOWDOWN. Cases 3 to 10 spawn their prefab but leave bonusTime at its last value. The
    /// default case spawns nothing and returns FIREAMMO.
    /// </summary>
    public BonusTypes GetRandomBonus(Vector3 position)
    {
        GenerateNewBonus();

        switch (randomBonusNumber)
        {
            case 0:
                {
                    chosenBonus = bonuses[0];
                    InstantiateBonus(position);
                    bonusTime = fireAmmoTime;
                    return BonusTypes.FIREAMMO;
                }
            case 1:
                {

                    chosenBonus = bonuses[1];
                    InstantiateBonus(position);
                    bonusTime = fireBallTime;
                    return BonusTypes.FIREBALL;
                }
            case 2:
                {

                    chosenBonus = bonuses[2];
                    InstantiateBonus(position);
                    bonusTime = slowDownTime;
                    return BonusTypes.SLOWDOWN;
                }
            case 3:
                {
                    chosenBonus = bonuses[3];
                    InstantiateBonus(position);

                    return BonusTypes.TINYBAR;
                }
            case 4:
                {
                    chosenBonus = bonuses[4];
                    InstantiateBonus(position);

                    return BonusTypes.LIFE;
                }
            case 5:
                {
                    chosenBonus = bonuses[5];
                    InstantiateBonus(position);

                    return BonusTypes.TRIPLEBALL;
                }
            case 6:
                {
                    chosenBonus = bonuses[6];
                    InstantiateBonus(position);

                    return BonusTypes.RANDOMBOMB;
                }
            case 7:
                {
                    chosenBonus = bonuses[7];
                    InstantiateBonus(position);

                    return BonusTypes.MAXIBAR;
                }
            case 8:
                {
                    chosenBonus = bonuses[8];
                    InstantiateBonus(position);

                    return BonusTypes.SHIELD;
                }
            case 9:
                {
                    chosenBonus = bonuses[9];
                    InstantiateBonus(position);

                    return BonusTypes.HELPERCANNON;
                }
            case 10:
                {
                    chosenBonus = bonuses[10];
                    InstantiateBonus(position);

                    return BonusTypes.WALL;
                }
            default:
                {

                    return BonusTypes.FIREAMMO;
                }
        }
    }

    /// <summary>
    /// Restarting the coroutine starts a new 6-second window from this activation.
    /// </summary>
    public void ActivateHelperCannons()
    {
        SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.HELPERCANNON);
        if (helperCannonsCoroutine != null)
        {
            StopCoroutine(helperCannonsCoroutine);
        }
        helperCannonsCoroutine = HelperCannonsActivated();
        StartCoroutine(helperCannonsCoroutine);
    }

    public void ActivateShield() {
        GameManager.Instance.playerController.shieldCircle.gameObject.SetActive(true);
        SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.SHIELD);
        GameManager.Instance.playerController.shieldCircle.BeginShield();
    }

    /// <summary>
    /// FireAmmoBonusActivated reads bonusTime as it starts, so bonusTime should already hold
    /// fireAmmoTime.
    /// </summary>
    public void ActivateFireAmmo()
    {
        if (fireAmmoCoroutine != null)
        {
            StopCoroutine(fireAmmoCoroutine);
        }
        fireAmmoCoroutine = FireAmmoBonusActivated();
        StartCoroutine(fireAmmoCoroutine);
    }

    public void ActivateFireBall()
    {
        if (fireBallCoroutine != null)
        {
            StopCoroutine(fireBallCoroutine);
        }
        fireBallCoroutine = FireBallBonusActivated();
        StartCoroutine(fireBallCoroutine);
    }

    /// <summary>
    /// The emission rate is reset before the new run, because the new coroutine captures the
    /// current rate as its starting one.
    /// </summary>
    public void ActivateSlowDown()
    {
        if (slowDownCoroutine != null)
        {
            StopCoroutine(slowDownCoroutine);
            // A fade cut short here would leave its lowered rate to be read as the starting one.
            slowDownEmissionModule.rateOverTime = startingEmissionRate;
        }
        slowDownCoroutine = SlowDownBonusActivated();
        StartCoroutine(slowDownCoroutine);

    }

    public void ActivateLife(GameObject currentLifeBonus)
    {
        // The life count rises at once; the animation below is only visual.
        GameConstants.Instance.CurrentLife++;
       
            // Stops an earlier life animation that is still running; the object it was moving is
            // still destroyed on its own timer.
            if (increaseLifeCoroutine != null)
            {
                StopCoroutine(increaseLifeCoroutine);
            }
            // A pickup passed in is flown to the corner. With null, IncreaseLifeEffect spawns a
            // life image at the player instead.
            if (currentLifeBonus != null)
            {
                increaseLifeCoroutine = IncreaseLifeEffect(currentLifeBonus);
            }
            else
            {
                increaseLifeCoroutine = IncreaseLifeEffect(null);
            }
            StartCoroutine(increaseLifeCoroutine);
        

    }

    public void ActivateWall() {

        SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.WALL);

        // DOComplete jumps any running tween on the wall to its end, so a raise and a lowering
        // never run at the same time. The wall rises to the camera's Y plus 1.6 over 0.2 s.
        wall.transform.DOComplete();
        wall.transform.DOLocalMoveY(Camera.main.transform.position.y + 1.6f, 0.2f);
    }

    public void DeactivateWall()
    {
        wall.transform.DOComplete();
        // Lowers the wall back to the camera's Y, again finishing any tween still running first.
        wall.transform.DOLocalMoveY(Camera.main.transform.position.y, 0.2f);
    }

    public void DeactivateBonusEffectsOnPLayerLose() {
        
        



        // Removes pickups still falling that carry the "Bonus" tag, so none can be collected after
        // the loss.
        GameObject[] fallingBonuses = GameObject.FindGameObjectsWithTag("Bonus");
        foreach (GameObject bonus in fallingBonuses)
        {
            Destroy(bonus);
        }
        transform.DOComplete();
        // Stopped coroutines never reach the steps after their waits, so the lines below undo each
        // effect by hand.
        StopCoroutines();
        DeactivateWall();
        GameManager.Instance.playerController.shieldCircle.DeactivateShield();
        cannonBonus.SetActive(false);
        DeactivateFireballBonusEffect();
        isFireAmmoBonusActive = false;
        // Releases every ball from slowdown in case a slowdown was running when play stopped.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (GameObject ball in balls)
        {
            
               ball.GetComponent<BallController>().BallOutsideSlowDownArea();
            
        }
        slowDownArea.SetActive(false);
        isSlowDownBonusActive = false;
        // The module is fetched again, since no slowdown may have run yet to set it.
        slowDownEmissionModule = slowDownParticle.emission;
        slowDownEmissionModule.rateOverTime = 150;
        GameManager.Instance.inGameUIManager.frozenTimeImage.SetActive(false);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.SLOWDOWN);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.FIREBALL);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.FIREAMMO);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.HELPERCANNON);

        GameManager.Instance.playerController.playertinyStickEffect.SetActive(false);
        GameManager.Instance.playerController.playerMaxiStickEffect.SetActive(false);
        GameManager.Instance.playerController.playerFireAmmoEffect.SetActive(false);
        // Returns the stick to its normal width. The collider is then sized to the sprite bounds
        // times the scale, as in TinyBarActivated and MaxiBarActivated, and the player's bounds
        // are recomputed for the new width.
        GameManager.Instance.playerController.stickImage.transform.localScale = Vector3.one;
        GameManager.Instance.playerController.stickCollider.size = new Vector2(GameManager.Instance.playerController.stickImage.sprite.bounds.size.x * GameManager.Instance.playerController.stickImage.transform.localScale.x, GameManager.Instance.playerController.stickImage.sprite.bounds.size.y * GameManager.Instance.playerController.stickImage.transform.localScale.y);
        GameManager.Instance.playerController.FindPlayerBounds();
    }

    public void ActivateFireballBonusEffect()
    {
        isFireBallBonusActive = true;

        // Only one effect object exists at a time. A repeat activation keeps the existing one and
        // only sets the flag and the obstacle triggers again.
        if (createdFireballBonusEffect == null)
        {
            createdFireballBonusEffect = Instantiate(fireballBonusEffect.gameObject);
            // Parented to the main ball at a local Z of -0.1 so the effect follows it.
            createdFireballBonusEffect.transform.parent = GameManager.Instance.ballController.transform;
            createdFireballBonusEffect.transform.localPosition = new Vector3(0, 0, -0.1f);
            createdFireballBonusEffect.GetComponent<ParticleSystem>().Play();
        }



        GameManager.Instance.obstacleManager.SetObstaclesIsTrigger(true);
    }

    public void DeactivateFireballBonusEffect()
    {
        isFireBallBonusActive = false;

        Destroy(createdFireballBonusEffect);

        // The main ball may be gone, as on a loss, so its own fireball effect is switched off only
        // when it exists.
        if (GameManager.Instance.ballController != null)
        {
            GameManager.Instance.ballController.DeactivateFireBallEFfect();
        }

    }

    public void TripleBallBonusActivated()
    {

        // Three balls spawn 0.5 above the main ball, at X offsets of -0.5, 0 and +0.5. They are
        // pushed up-left, straight up and up-right. Each direction is normalized; (1, 0.7), for
        // instance, becomes about (0.819, 0.573).
        createdBall = Instantiate(ball, GameManager.Instance.ballController.transform.position + new Vector3(-0.5f, 0.5f, 0), Quaternion.identity);
        createdBall.GetComponent<BallController>().ApplyForce(new Vector2(-1, .7f).normalized);
        // Every spawned ball raises totalBallsOnScreen by one, three in total.
        GameManager.Instance.totalBallsOnScreen++;

        createdBall = Instantiate(ball, GameManager.Instance.ballController.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
        createdBall.GetComponent<BallController>().ApplyForce(new Vector2(0, 1).normalized);
        GameManager.Instance.totalBallsOnScreen++;

        createdBall = Instantiate(ball, GameManager.Instance.ballController.transform.position + new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
        createdBall.GetComponent<BallController>().ApplyForce(new Vector2(1, .7f).normalized);
        GameManager.Instance.totalBallsOnScreen++;

    }

    public IEnumerator RandomBombActivated(int bombCount)
    {
        BrickManager selectedBrick = null;

        // Asks for no more bombs than there are bricks; 5 bombs with 3 bricks becomes 3.
        if (bombCount > GameManager.Instance.obstacleManager.bricks.Count)
        {
            bombCount = GameManager.Instance.obstacleManager.bricks.Count;
        }

        while (bombCount > 0)
        {
            if (GameManager.Instance.obstacleManager.bricks.Count == 0)
                break;

            // Any index may be picked, including one already turned into a bomb.
            randomBrickToBeReplaced = Random.Range(0, GameManager.Instance.obstacleManager.bricks.Count);

            selectedBrick = GameManager.Instance.obstacleManager.bricks[randomBrickToBeReplaced].GetComponent<BrickManager>();

            if (GameManager.Instance.obstacleManager.bricks[randomBrickToBeReplaced] != null)
            {
                if (selectedBrick != null)
                {
                    // Objects of the two shift types are not replaced, but the pick still uses up
                    // one bomb, so fewer bombs than asked may appear.
                    if (selectedBrick.obstacleType != ObstacleType.SHIFTCURRENT && selectedBrick.obstacleType != ObstacleType.SHIFTUNDESTRUCTABLE)
                    {

                        ReplaceBrickWithBomb();

                        // Spaces the bombs 0.2 s apart.
                        yield return new WaitForSeconds(0.2f);
                    }
                }
                else
                {
                    // An object without a BrickManager is replaced only when its Y is below the
                    // camera's orthographic size.
                    if (GameManager.Instance.obstacleManager.bricks[randomBrickToBeReplaced].transform.position.y < Camera.main.orthographicSize)
                    {

                        ReplaceBrickWithBomb();

                        yield return new WaitForSeconds(0.2f);
                    }
                }
                bombCount--;
            }

        }

    }

    void ReplaceBrickWithBomb() {

        // Reads the index chosen by RandomBombActivated.
        brickToBeReplaced = GameManager.Instance.obstacleManager.bricks[randomBrickToBeReplaced];

        // A visual flies from just in front of the player (Z - 0.5) to the brick over 0.5 s, while
        // the bomb itself appears at once.
        spawnedBonusBombEffect = Instantiate(bonusBombEffect, GameManager.Instance.playerController.transform.position - new Vector3(0, 0, 0.5f), Quaternion.identity);
        spawnedBonusBombEffect.transform.DOMove(brickToBeReplaced.transform.position, 0.5f);
        createdBomb = Instantiate(bomb, brickToBeReplaced.transform.position, Quaternion.identity);


        // A bomb replacing a brick in a "MovingBrick" group joins that parent when it has
        // RotatingBricks or MovingBrick, so it moves with the group. Under that tag with neither
        // component, the bomb is left unparented.
        if (brickToBeReplaced.transform.parent.tag.Equals("MovingBrick"))
        {
            if (brickToBeReplaced.transform.parent.GetComponent<RotatingBricks>() != null || brickToBeReplaced.transform.parent.GetComponent<MovingBrick>() != null)
            {
                createdBomb.transform.parent = brickToBeReplaced.transform.parent;
            }
        }
        else
        {
            createdBomb.transform.parent = GameManager.Instance.obstacleManager.transform;
        }

        // The list slot is overwritten before the brick is destroyed, so the obstacle list keeps
        // its count and now points at the bomb.
        GameManager.Instance.obstacleManager.bricks[randomBrickToBeReplaced] = createdBomb;
        Destroy(brickToBeReplaced);



    }

    public void TinyBarActivated()
    {
        // Shrinks by a factor of 0.8, clamped by ScaleStick. From 1 the width goes to 0.8, then
        // 0.64, and never below 0.3.
        ScaleStick(0.8f);

        GameManager.Instance.playerController.stickCollider.size = new Vector2(GameManager.Instance.playerController.stickImage.sprite.bounds.size.x * GameManager.Instance.playerController.stickImage.transform.localScale.x, GameManager.Instance.playerController.stickImage.sprite.bounds.size.y * GameManager.Instance.playerController.stickImage.transform.localScale.y);
        GameManager.Instance.playerController.FindPlayerBounds();

    }

    public void MaxiBarActivated()
    {
        // Grows by a factor of 1.2: from 1 to 1.2, then 1.44, capped at 3. A tiny bar taken after
        // one maxi gives 1.2 * 0.8 = 0.96, which is below 1, so the tiny effect shows.
        ScaleStick(1.2f);

        GameManager.Instance.playerController.stickCollider.size = new Vector2(GameManager.Instance.playerController.stickImage.sprite.bounds.size.x * GameManager.Instance.playerController.stickImage.transform.localScale.x, GameManager.Instance.playerController.stickImage.sprite.bounds.size.y * GameManager.Instance.playerController.stickImage.transform.localScale.y);
        GameManager.Instance.playerController.FindPlayerBounds();
    }

    void ScaleStick(float xScale)
    {
        // Only X is scaled and clamped to 0.3 to 3; Y and Z are set back to 1.
        GameManager.Instance.playerController.stickImage.transform.localScale = new Vector3(Mathf.Clamp(GameManager.Instance.playerController.stickImage.transform.localScale.x * xScale, 0.3f, 3f), 1, 1);

        CheckStickXScaleAndReplaceCurseImage();
    }

    /// <summary>
    /// Chooses the stick effect by X scale: below 1 shows the tiny effect, above 1 shows the maxi
    /// effect, and exactly 1 shows neither.
    /// </summary>
    void CheckStickXScaleAndReplaceCurseImage() {
        if (GameManager.Instance.playerController.stickImage.transform.localScale.x < 1)
        {

            GameManager.Instance.playerController.playerMaxiStickEffect.SetActive(false);
            GameManager.Instance.playerController.playertinyStickEffect.SetActive(true);
        }
        else if (GameManager.Instance.playerController.stickImage.transform.localScale.x > 1)
        {

            GameManager.Instance.playerController.playerMaxiStickEffect.SetActive(true);
            GameManager.Instance.playerController.playertinyStickEffect.SetActive(false);
        }
        else
        {

            GameManager.Instance.playerController.playerMaxiStickEffect.SetActive(false);
            GameManager.Instance.playerController.playertinyStickEffect.SetActive(false);
        }
    }

    public IEnumerator IncreaseLifeEffect(GameObject currentLifeBonus)
    {
        if (currentLifeBonus != null)
        {
            // Making the pickup kinematic stops physics from moving it while the tween flies it
            // away.
            currentLifeBonus.GetComponent<Rigidbody2D>().isKinematic = true;
        }
        else
        {
            currentLifeBonus = Instantiate(lifeImageToBeInstantiated, GameManager.Instance.playerController.gameObject.transform.position, Quaternion.identity);
        }
       
        // Flies to (-screenWidth/2, screenHeight/2), keeping its own Z, and shrinks to zero over
        // the same second.
        currentLifeBonus.transform.DOMove(new Vector3(GameManager.Instance.screenWidth / -2, GameManager.Instance.screenHeight / 2, currentLifeBonus.transform.position.z), 1f);
        currentLifeBonus.transform.DOScale(0, 1);
        // Timed here, so a newer life that stops this coroutine does not leave the object behind.
        Destroy(currentLifeBonus, 1);
        yield return new WaitForSeconds(1);
    }
    public IEnumerator FireBallBonusActivated()
    {
        SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.FIREBALL);
        // Sets the flag, attaches the effect to the main ball and turns obstacles into triggers
        // for the length of bonusTime.
        ActivateFireballBonusEffect();
        yield return new WaitForSeconds(bonusTime);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.FIREBALL);
        DeactivateFireballBonusEffect();

    }

    public IEnumerator FireAmmoBonusActivated()
    {
        if (ammoCretionCoroutine != null)
        {
            // Stops any spawner left from an earlier activation, so only one spawner runs.
            StopCoroutine(ammoCretionCoroutine);
        }
        GameManager.Instance.playerController.playerFireAmmoEffect.SetActive(true);
        isFireAmmoBonusActive = true;
        SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.FIREAMMO);
        ammoCretionCoroutine = ActivateFireAmmos();
        StartCoroutine(ammoCretionCoroutine);
        yield return new WaitForSeconds(bonusTime);
        GameManager.Instance.playerController.playerFireAmmoEffect.SetActive(false);

        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.FIREAMMO);
        // Clearing the flag ends the ActivateFireAmmos loop at its next check, within 0.15 s.
        isFireAmmoBonusActive = false;
    }

    public IEnumerator SlowDownBonusActivated()
    {
        GameManager.Instance.inGameUIManager.frozenTimeImage.SetActive(true);
        SoundManager.Instance.PlaySound(BonusAndMiscSoundTypes.SLOWDOWN);
        slowDownEmissionModule = slowDownParticle.emission;
        startingEmissionRate = slowDownEmissionModule.rateOverTime.constant;
        slowDownArea.SetActive(true);
        isSlowDownBonusActive = true;
        // Waits slowDownTime - 3 seconds (7 with the defaults), so the 3-second fade ends the
        // bonus at about slowDownTime.
        yield return new WaitForSeconds(slowDownTime - particleDecreaseStartingTime);
        while (slowDownEmissionModule.rateOverTime.constant > 0)
        {

            slowDownEmissionModule.rateOverTime = slowDownEmissionModule.rateOverTime.constant - particleDecreaseRate * startingEmissionRate / particleDecreaseStartingTime;
            yield return new WaitForSeconds(particleDecreaseRate);
        }

        // Restores the full rate so the next slowdown captures it as its starting rate.
        slowDownEmissionModule.rateOverTime = startingEmissionRate;
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
        foreach (GameObject ball in balls)
        {
            // Every ball found by the "Ball" tag is released, including balls spawned while the
            // slowdown ran.
            ball.GetComponent<BallController>().BallOutsideSlowDownArea();
        }
        GameManager.Instance.inGameUIManager.frozenTimeImage.SetActive(false);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.SLOWDOWN);
        slowDownArea.SetActive(false);
        isSlowDownBonusActive = false;
    }

    public IEnumerator ActivateFireAmmos() {

        // Fires a shot every 0.15 s while the flag holds, about 33 shots over the default 5
        // seconds.
        while (isFireAmmoBonusActive)
        {
            createdFireAmmo = Instantiate(fireAmmo, GameManager.Instance.playerController.gameObject.transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity);
            // Shots go up at speed 5 with a random sideways drift between -0.5 and 0.5.
            createdFireAmmo.GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-0.5f, 0.5f), 5);
            yield return new WaitForSeconds(0.15f);
        }
    }

    /// <summary>
    /// Runs for a fixed 6 seconds and does not use bonusTime.
    /// </summary>
    public IEnumerator HelperCannonsActivated()
    {
        cannonBonus.SetActive(true);
        yield return new WaitForSeconds(6f);
        SoundManager.Instance.StopSound(BonusAndMiscSoundTypes.HELPERCANNON);
        cannonBonus.SetActive(false);
    }

    void ActivatePreBonus()
    {
        // The flag is cleared first, so the bonus is applied once even though Update checks it on
        // every frame.
        GameManager.Instance.isPreBonusSelected = false;
        // Only the three timed kinds are handled; any other pre-selected type is cleared without
        // effect. bonusTime is set before each Activate call because the coroutines read it as
        // they start.
        switch (GameManager.Instance.preSelectedBonus)
        {
            case BonusTypes.FIREAMMO:
                {
                    bonusTime = fireAmmoTime;
                    ActivateFireAmmo();
                }
                break;
            case BonusTypes.FIREBALL:
                {
                    bonusTime = fireBallTime;
                    ActivateFireBall();
                }
                break;
            case BonusTypes.SLOWDOWN:
                {
                    bonusTime = slowDownTime;
                    ActivateSlowDown();
                    break;
                }
        }
    }

    /// <summary>
    /// increaseLifeCoroutine is not stopped, so a life animation already running plays out.
    /// </summary>
    void StopCoroutines() {
        if (fireAmmoCoroutine != null)
        {
            StopCoroutine(fireAmmoCoroutine);
        }
        if (ammoCretionCoroutine != null)
        {
            StopCoroutine(ammoCretionCoroutine);
        }
        if (fireBallCoroutine != null)
        {
            StopCoroutine(fireBallCoroutine);
        }
        if (slowDownCoroutine != null)
        {
            StopCoroutine(slowDownCoroutine);
        }
        if (helperCannonsCoroutine != null)
        {
            StopCoroutine(helperCannonsCoroutine);
        }
    }

    /// <summary>
    /// Picks randomBonusNumber from the level and life state. With full lives or on a free-to-play
    /// level, LIFE is never rolled: levels up to 60 and 151-180 use bonusesWithoutLifeOrShield, other
    /// levels use bonusesWithShield. Otherwise levels up to 60 and 151-180 use bonusesWithLife, and
    /// the remaining levels roll over the whole bonuses array.
    /// </summary>
    void GenerateNewBonus()
    {
        // Picks the list from two facts: whether a life could be gained, and which level band
        // applies. In the full roll at the end, all indices, including SHIELD and LIFE, can come
        // up.
        Debug.Log("Current Level : " + GameManager.Instance.currentLevel);

        if (GameConstants.Instance.CurrentLife >= GameConstants.Instance.MaxLife || GameManager.Instance.isFreeToPlayLevel)
        {
            if (GameManager.Instance.currentLevel <= 60)
            {
                randomBonusNumber = bonusesWithoutLifeOrShield[UnityEngine.Random.Range(0, bonusesWithoutLifeOrShield.Length)];
            }
            else
            {
                if (GameManager.Instance.currentLevel <= 180 && GameManager.Instance.currentLevel > 150)
                {
                    Debug.Log("Getting Bonus From here");
                    randomBonusNumber = bonusesWithoutLifeOrShield[UnityEngine.Random.Range(0, bonusesWithoutLifeOrShield.Length)];
                }
                else
                {
                    randomBonusNumber = bonusesWithShield[UnityEngine.Random.Range(0, bonusesWithShield.Length)];
                }

            }
        }
        else
        {
            if (GameManager.Instance.currentLevel <= 60)
            {
                randomBonusNumber = bonusesWithLife[UnityEngine.Random.Range(0, bonusesWithLife.Length)];
            }
            else
            {
                if (GameManager.Instance.currentLevel <= 180 && GameManager.Instance.currentLevel > 150)
                {
                    randomBonusNumber = bonusesWithLife[UnityEngine.Random.Range(0, bonusesWithLife.Length)];
                }
                else
                {
                    randomBonusNumber = UnityEngine.Random.Range(0, bonusLenght);
                }
            }
        }
    }
}
