using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// Per-brick behaviour for endless mode: tracks hits against totalCollisionToDestroy, updates lock
/// overlays, spreads area damage, and steps the brick down one brick width each sliding interval.
/// </summary>
public class EndlessLevelBrickManager : MonoBehaviour
{
    public Sprite[] brickSprites;                       // this is used to change sprites for making obstacle more difficult to destroy.
    public SpriteRenderer brickCurrentSprite;           // brick sprite which is used to check whether it can fall or not.
    public GameObject fourthLock;                       // whether 4 collision needed to destroy brick.
    public GameObject doubleLock;                       // whether 2 collision needed to destroy brick.
    public GameObject tripleLock;                       // whether 3 collision needed to destroy brick.
    public bool isReverseChangingSprites;               // whether sprite changing reverse or logic.
    public GameObject brickBreakEffect;                 // break effect after brick destroyed.
    public GameObject brickExplosionEffect;             // effect after bomb explodes.
    public ObstacleType obstacleType;                   // obstacle type of this brick.
    public int totalCollisionToDestroy;                 // total collision needed to destroy this brick.
    public int brickScore;                              // this brick's score.
    private bool isBrickDestroyed;                      // whether brick is destroyed.
    private bool isBrickExploded;                       // whether it is check for once only for bomb.
    private float brickMoveForce = 0.2f;                // speed at which brick falls.
    private float brickAnimationDuration = 0.2f;        // brick shaking interval
    private GameObject createdEffect;                   // this holds created effect obj to destroy it
    private CollisionPoint currentColPoint;             // collision curve used for this brick.
    private float brickWidth;                           // this is used to check brick size and assign force.
    private RaycastHit2D hit, hitForBombEffect, hitForSpinningCollisionDetections;          // raycasts for brick which ball hits.
    private Collider2D[] megaSpinHits;                  // collisions of ball in special modes.
    private Vector2 diference;                          // diference between bricks.
    private float sign;                                 // sign value for calculation. (1 or -1)
    private float angle;                                // direction of ball after collision
    private int currentCollision;                       // currentcollision number which increases after each collision.
    private int randomSpriteNumber;                     // spriteNumber which is used to randomly assign a sprite for brick.

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // Coroutines start before InitializeObstacleVariables, but neither reads brickWidth until
        // after its first yield, so Start has finished setting it by then.
        StartCoroutines();
        InitializeObstacleVariables(obstacleType);      // initializes variables on start according to brick type.

        if (gameObject.transform.parent != null)
        {
            // Width in world units includes the parent's scale; with no parent brickWidth stays 0,
            // so the brick never moves down and area damage covers no area.
            brickWidth = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x * gameObject.transform.localScale.x * gameObject.transform.parent.localScale.x;
        }

        // brickMoveForce is derived here from brickWidth, e.g. a width of 0.5 gives 0.05.
        brickMoveForce = brickWidth / 10;

        // hack
        if (GameManager.Instance.obstacleManager != null)
        {
            // The collider mode follows the obstacle manager, so trigger hits (OnTriggerEnter2D)
            // and physical hits (OnCollisionEnter2D) are never both active for one brick.
            if (GameManager.Instance.obstacleManager.isObstaclesTrigger)
                gameObject.GetComponent<BoxCollider2D>().isTrigger = true;
            else
                gameObject.GetComponent<BoxCollider2D>().isTrigger = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The blasts of one hit all run within a frame, so from the next frame on a later bomb or
        // spin blast can damage the brick again.
        isBrickExploded = false;
    }

    // this function checks whether obstacle is destroyed
    public bool CheckIfObstacleDestroyed()
    {
        // Damage can overshoot, since spins and bombs add more than 1, so the check uses >= rather
        // than ==.
        if (currentCollision >= totalCollisionToDestroy)
        {
            if (obstacleType==ObstacleType.BOMB)
            {
                SoundManager.Instance.PlaySound(InGameSoundTypes.BOMBEXPLOSIONSOUND);
            }
            isBrickDestroyed = true;

        }
        else
        {
            isBrickDestroyed = false;
            UpdateBrickSprite();
        }
        return isBrickDestroyed;
    }

    // this function destroys gameobject if it is destoryed
    public void DestoryGameObjectIfDestoryed(bool isExploded)
    {
        // Destruction runs only once the accumulated hits reach the threshold; a surviving brick
        // just gets its lock overlay refreshed inside CheckIfObstacleDestroyed.
        if (CheckIfObstacleDestroyed())
        {
            // if destoryed brick is bonus brick enables one of random active bonus.
            if (obstacleType == ObstacleType.BONUS)
            {
                // The reward position is pulled 2 units toward the camera on z so it draws in
                // front of the bricks.
                GameManager.Instance.bonusManager.GetRandomBonus(gameObject.transform.position - new Vector3(0, 0, 2));
            }

            // instantiates break effect
            if (isExploded)
            {
                createdEffect = Instantiate(brickExplosionEffect, Vector3.zero, Quaternion.identity);
            }
            else
            {
                createdEffect = Instantiate(brickBreakEffect, Vector3.zero, Quaternion.identity);
            }

            // The effect is nudged 0.1 toward the camera on z so it renders over the brick it
            // replaces.
            createdEffect.transform.position = gameObject.transform.position - new Vector3(0, 0, 0.1f);
            GameManager.Instance.obstacleManager.DestoryGameObject(gameObject, false, false);
        }
    }

    // this function explodes brick like bomb for regular brick which is near bomb.
    public void ExplodeBrick(int damage)
    {
        if (!isBrickExploded)   // if it is not exploded yet run this.
        {
            // The flag is set before the bomb spreads its blast, so chained bombs that reach back
            // to this brick do not recurse into it again.
            isBrickExploded = true;

            currentCollision += damage; // this makes it destroyed.

            // Only bombs chain: a regular brick caught in a blast takes damage but does not pass
            // it on.
            if(obstacleType==ObstacleType.BOMB)
            DestructiveEffect(1, 2);    // explodes bricks near bomb.

            DestoryGameObjectIfDestoryed(true); // destroys this brick.
        }

    }

    // this function checks whether collision with ball or bullet occurs.
    void OnCollisionEnter2D(Collision2D collision)
    {

        // if collision with ball occurs
        if (collision.transform.tag.Equals("Ball"))
        {
            // Camera shake is decided from the ball's spin state before the destroyed check, so it
            // happens even on a brick already marked destroyed.
            if (GameManager.Instance.ballController.isMegaSpin)
            {
                GameManager.Instance.playerController.ShakeCamera(true);
            }
            else if (GameManager.Instance.ballController.isDestructiveSpin)
            {
                GameManager.Instance.playerController.ShakeCamera(false);
            }


            if (!isBrickDestroyed)  // if brick is not destroyed runs below code.
            {
                // if  obstacle type is bomb runs this code.
                if(obstacleType==ObstacleType.BOMB)
                {
                    isBrickExploded = true;     // a bomb in the blast must not set this one off again.
                    DestructiveEffect(1, 2);    // explodes all bricks nearby bomb.
                    // Adding the full threshold guarantees the bomb is destroyed whatever damage
                    // it had already taken.
                    currentCollision += totalCollisionToDestroy;      // destroys bomb.

                    SoundManager.Instance.PlaySound(InGameSoundTypes.BOMBEXPLOSIONSOUND);  // plays bomb explosion sound.

                    DestoryGameObjectIfDestoryed(true); // destroys bomb brick.
                }
                else // for regular bricks runs this code.
                {
                    SoundManager.Instance.PlaySound(InGameSoundTypes.BRICK);    // plays sound for brick.

                    // mega spin damages more to bricks and destroys them easier.
                    if (GameManager.Instance.ballController.isMegaSpin)
                    {
                        // Mega spin reaches two brick widths each way and deals 3 to each
                        // neighbour, versus one width and 2 for destructive spin.
                        DestructiveEffect(2, 3);    // destroys nearby bricks.
                        currentCollision += GameManager.Instance.megaSpinDamage;    // damages brick fast
                        collision.gameObject.GetComponent<BallController>().InstantiateMegaSpinTouchImage();    // instantiate mega spin effect
                    }
                    // destructive spin damages more to bricks than regular bricks and destroys them easier.
                    else if (GameManager.Instance.ballController.isDestructiveSpin)
                    {
                        DestructiveEffect(1, 2);    // destroys nearby bricks.
                        currentCollision += GameManager.Instance.destructiveSpinDamage;     // damages brick fast
                        collision.gameObject.GetComponent<BallController>().InstantiateDestructiveSpinTouchImage(gameObject);   // instantiate destructive spin effect
                    }
                    else if(GameManager.Instance.ballController.isNormalSpin)
                    {
                        // damages brick
                        DestructiveEffect(1, 1); // destroys nearby bricks.
                        // Normal spin still hits the neighbours within one brick width for 1
                        // damage each.
                        currentCollision += GameManager.Instance.normalSpinDamage;
                    }
                    // normal ball damages brick in single hit.
                    else
                    {
                        currentCollision += 1;  // damages brick
                    }

                    DestoryGameObjectIfDestoryed(false); // destroys brick if destroys
                }

            }
        }
    }

    // this function checks whether hits any bullet with trigger
    void OnTriggerEnter2D(Collider2D collision)
    {

        // if trigger with ball occurs
        if (collision.transform.tag.Equals("Ball") || collision.transform.tag.Equals("FireAmmo"))
        {
            if (!isBrickDestroyed)
            {
                // if  obstacle type is bomb runs this code.
                if (obstacleType == ObstacleType.BOMB)
                {
                    isBrickExploded = true;     // a bomb in the blast must not set this one off again.
                    DestructiveEffect(1, 2);    // explodes all bricks nearby bomb.
                    currentCollision += totalCollisionToDestroy;      // destroys bomb.

                    SoundManager.Instance.PlaySound(InGameSoundTypes.BOMBEXPLOSIONSOUND);   // plays bomb explosion sound

                    DestoryGameObjectIfDestoryed(true); // destroys bomb brick.
                }
                else
                {
                    SoundManager.Instance.PlaySound(InGameSoundTypes.BRICK);    // plays brick sound.

                    // is firebullet active damages bricks more
                    if (collision.transform.tag.Equals("FireAmmo"))
                    {
                        // Fire ammo adds this 1 on top of whichever branch below also applies, so
                        // a fire shot deals at least 2.
                        currentCollision += 1;  // damages brick
                    }
                    // mega spin damages more to bricks and destroys them easier.
                    if (GameManager.Instance.ballController.isMegaSpin)
                    {
                        currentCollision += GameManager.Instance.megaSpinDamage;    // damages brick fast
                    }
                    // firebullet damages more to bricks than regular bricks and destroys them easier.
                    else if (GameManager.Instance.bonusManager.isFireBallBonusActive)
                    {
                        // With the fire-ball bonus active, trigger hits deal megaSpinDamage even
                        // without mega spin.
                        currentCollision += GameManager.Instance.megaSpinDamage;    // damages brick fast
                    }
                    else if (GameManager.Instance.ballController.isDestructiveSpin)
                    {
                        currentCollision += GameManager.Instance.destructiveSpinDamage;     // damages brick fast
                    }
                    else
                    {
                        // damages brick
                        currentCollision += 1;  // damages brick
                    }

                    DestoryGameObjectIfDestoryed(false); // destroys brick if destroys
                }
            }
        }
    }

    // this function is used for destructive effect for bomb and destructive ball spin.
    // areaEffect is for area check. i.e. in megaspin area effect is 2 but in bombs area effect is 1.
    // damage is varieng as ball is destructive or mega spin
    void DestructiveEffect(int areaEffect, int damage)
    {
        // The square box is centred on this brick with a half-size of areaEffect brick widths,
        // e.g. width 0.5 and areaEffect 2 covers 2x2 units.
        megaSpinHits = Physics2D.OverlapAreaAll(new Vector2(gameObject.transform.position.x - areaEffect * brickWidth, gameObject.transform.position.y + areaEffect * brickWidth), new Vector2(gameObject.transform.position.x + areaEffect * brickWidth, gameObject.transform.position.y - areaEffect * brickWidth)); // takes area of collision.
        foreach (Collider2D hitted in megaSpinHits)
        {
            // This brick is skipped so a blast never damages its own source; colliders without
            // this component are ignored.
            if (hitted.gameObject != gameObject && hitted.gameObject.GetComponent<EndlessLevelBrickManager>() != null)
            {
                hitted.gameObject.GetComponent<EndlessLevelBrickManager>().ExplodeBrick(damage);
            }
        }
    }

    // this function sets brick's sprite at start randomly.
    void SetBrickSprite()
    {
        // sets brick sprite randomly
        if (transform.tag.Equals("brick") && obstacleType != ObstacleType.LIGHNINGBRICK)
        {
            // Random.Range with int bounds excludes the max, so every index is valid; an empty
            // brickSprites array would make this index fail.
            randomSpriteNumber = Random.Range(0, brickSprites.Length);
            brickCurrentSprite.sprite = brickSprites[randomSpriteNumber];
        }
    }

    // this function changes sprite according to collision number.
    void UpdateBrickSprite()
    {
        // updates brick spirite for brick obstacle
        if (transform.tag.Equals("brick") && obstacleType != ObstacleType.INVISIBLE && obstacleType!=ObstacleType.LIGHNINGBRICK)
        {
            // this is reverse changing sprites
            if (isReverseChangingSprites)
            {
                // In reverse mode the overlays grow with hits already taken rather than with hits
                // remaining; counts above 3 fall to default and keep the last state.
                switch (currentCollision)
                {
                    case 3:
                        doubleLock.SetActive(true);
                        tripleLock.SetActive(true);
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(true);
                        }

                        break;
                    case 2:
                        doubleLock.SetActive(true);
                        tripleLock.SetActive(true);
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(false);
                        }

                        break;
                    case 1:
                        doubleLock.SetActive(true);
                        tripleLock.SetActive(false);
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(false);
                        }

                        break;
                    case 0:
                        doubleLock.SetActive(false);
                        tripleLock.SetActive(false);
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(false);
                        }

                        break;
                    default:

                        break;
                }
            }
            // this is regular changing sprites.
            else
            {
                // Hits remaining choose the overlay, e.g. a TRIPLE (3) with one hit taken has 2
                // left and shows doubleLock; at 1 left every lock is hidden.
                switch (totalCollisionToDestroy - currentCollision)
                {
                    case 4:
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(true);
                        }
                        doubleLock.SetActive(false);
                        tripleLock.SetActive(false);

                        break;
                    case 3:
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(false);
                        }
                        doubleLock.SetActive(false);
                        tripleLock.SetActive(true);

                        break;
                    case 2:
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(false);
                        }
                        doubleLock.SetActive(true);
                        tripleLock.SetActive(false);

                        break;
                    case 1:
                        if (fourthLock != null)
                        {
                            fourthLock.SetActive(false);
                        }
                        doubleLock.SetActive(false);
                        tripleLock.SetActive(false);

                        break;
                    default:

                        break;
                }
            }
        }
    }

    // this function initializes variables according to brick type.
    void InitializeObstacleVariables(ObstacleType currentObstacleType)
    {
        // Overrides inspector values; any other type keeps the totalCollisionToDestroy and
        // brickScore set on the prefab.
        switch (currentObstacleType)
        {
            // regular bricks
            case ObstacleType.SINGLE:
                totalCollisionToDestroy = 1;
                brickScore = 1;
                break;
            // regular bricks
            case ObstacleType.DOUBLE:
                totalCollisionToDestroy = 2;
                brickScore = 2;
                break;
            // regular bricks
            case ObstacleType.TRIPLE:
                totalCollisionToDestroy = 3;
                brickScore = 3;
                break;
            // bomb
            case ObstacleType.BOMB:
                totalCollisionToDestroy = 1;
                brickScore = 1;
                break;
            // bonus
            case ObstacleType.BONUS:
                totalCollisionToDestroy = 1;
                brickScore = 1;
                break;

            // below bricks are custom bricks

            // wind bricks
            case ObstacleType.WINDBRICK:
                totalCollisionToDestroy = 2;
                brickScore = 1;
                break;
            // ice bricks
            case ObstacleType.ICEBRICK:
                totalCollisionToDestroy = 4;
                brickScore = 4;
                break;
            // fire bricks
            case ObstacleType.FIREBRICK:
                totalCollisionToDestroy = 4;
                brickScore = 5;
                break;
            // lightning bricks
            case ObstacleType.LIGHNINGBRICK:
                totalCollisionToDestroy = 1;
                brickScore = 1;
                break;
            // satellite bricks
            case ObstacleType.SATELLITEBRICK:
                totalCollisionToDestroy = 3;
                brickScore = 5;
                break;
            // space scaling bricks
            case ObstacleType.SPACESCALINGBRICK:
                totalCollisionToDestroy = 3;
                brickScore = 5;
                break;
            // space bricks
            case ObstacleType.SPACEBRICK:
                totalCollisionToDestroy = 3;
                brickScore = 5;
                break;

            default:

                break;
        }
        // The sprite is chosen before the overlays so the first lock state is drawn over the final
        // sprite.
        SetBrickSprite();
        UpdateBrickSprite();
    }

    public void StartCoroutines()
    {
        StartCoroutine(AnimateBrick());
        StartCoroutine(SlideBrick());
    }

    IEnumerator AnimateBrick()
    {
        // In the level designer neither coroutine loops, so bricks stay still there.
        if(!GameManager.Instance.isLevelDesigner)
        {
            while (true)
            {
                // A one-second shake restarted every second keeps the motion continuous.
                transform.DOShakeRotation(1, 10, 2, 90, true);       // brick shaking animation.
                yield return new WaitForSeconds(1);
            }
        }
    }

    // this function slides brick in every level.
    IEnumerator SlideBrick()
    {
        if (!GameManager.Instance.isLevelDesigner)
        {
            while(true)
            {
                // The interval is read again on every pass, so speed changes from the spawner
                // apply from the next step on.
                yield return new WaitForSeconds(GameManager.Instance.endlessLevelSlidingTreshold);

                if (GameManager.Instance.gameState == GameState.PLAYING)
                {
                    if (!GameManager.Instance.isGameFinished)
                    {
                        // If stepping down one brick width would reach the player's height, the
                        // game ends instead of the brick moving.
                        if (transform.localPosition.y - (brickWidth) <= GameManager.Instance.playerController.transform.position.y)
                        {
                            StartCoroutine(GameManager.Instance.playerController.GameCompleted());
                        }
                        else
                        {
                            // localPosition is used here as a world-space target, which matches
                            // only while the parent sits at the origin.
                            transform.DOMoveY(transform.localPosition.y - (brickWidth), 0.25f);    // Brick movement
                        }
                    }
                    else
                    {
                        // Once the game is finished the loop stops; while the state is not PLAYING
                        // it keeps waiting without moving.
                        break;
                    }
                }
                
            }
        }       
    }
}
