/*
 * A brick that wobbles constantly, is punched away from the side the ball strikes and passes that
 * push to the brick behind it. It tells its parent ShiftSpawnerBrickParent once its damage count
 * reaches its life. Collisions and triggers both add damage by spin mode, and collisions also
 * damage bricks in a square around it. Start must run first, since it fills the parent reference,
 * width and push size the other methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ShiftingBrick : MonoBehaviour
{
    public ShiftSpawnerBrickParent shifterParent;
    /// <summary>
    /// Hits needed to destroy the brick; Start sets it to 1, so any single hit reaches the limit.
    /// </summary>
    public int totalCollisionToDestroy = 0;
    private bool isMovingAccordingToCollision = false;
    private CollisionPoint currentColPoint;
    private float brickWidth;
    private RaycastHit2D hit, hitForBombEffect, hitForSpinningCollisionDetections;
    private Collider2D[] megaSpinHits;
    private Vector2 diference;
    private float sign, angle;
    /// <summary>
    /// Damage taken so far, compared with totalCollisionToDestroy after each hit.
    /// </summary>
    private int currentCollision = 0;
    private float brickMoveForce = 0.2f;
    private float brickAnimationDuration = 0.2f;

    void Awake()
    {
        
    }
    private void Start()
    {
        shifterParent = transform.parent.GetComponent<ShiftSpawnerBrickParent>();
        StartCoroutine(AnimateBrick());

        InitializeObstacleVariables(1);
        
        if (gameObject.transform.parent != null)
        {
            // World width of the brick is the sprite width times its own and its parent's x scale,
            // e.g. 1 × 0.5 × 2 = 1. It sizes the push, the box casts and the damage area.
            brickWidth = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x * gameObject.transform.localScale.x * gameObject.transform.parent.localScale.x;
        }

        // The punch moves a tenth of the width, so 0.1 for a width of 1.
        brickMoveForce = brickWidth / 10;

        if (GameManager.Instance.obstacleManager != null)
        {
            // In trigger mode, ball contact arrives in OnTriggerEnter2D rather than
            // OnCollisionEnter2D, and that path has no push or area damage.
            if (GameManager.Instance.obstacleManager.isObstaclesTrigger)
            {
                GetComponent<BoxCollider2D>().isTrigger = true;
            }
            else
            {
                GetComponent<BoxCollider2D>().isTrigger = false;
            }
        }
    }

    public void ShakeGameObjectAndCheckOther(CollisionPoint collisionPoint)
    {
        // Finishes running tweens on this transform, the wobble included, so the new punch starts
        // from a settled pose.
        gameObject.transform.DOComplete();

        // Box-casts one brick width toward the side opposite the hit, to find the brick to push
        // next.
        hit = InitializeRaycast2D(gameObject, collisionPoint);

        if (!isMovingAccordingToCollision)
        {
            // The flag is set before the neighbour call and cleared after the switch, so it only
            // blocks a call that re-enters this brick during that chain.
            isMovingAccordingToCollision = true;
            if (hit.collider != null && hit.collider.tag.Equals("brick"))
            {
                // The same side is passed on, so the push travels along the line in one direction.
                hit.collider.GetComponent<BrickManager>().ShakeGameObjectAndCheckOther(collisionPoint);
            }

            switch (collisionPoint)
            {
                case CollisionPoint.FROMBOTTOM:
                    // A hit from below punches upward; each case pushes away from the struck side
                    // and springs back within 0.2 seconds.
                    gameObject.transform.DOPunchPosition(new Vector3(0f, brickMoveForce, 0), brickAnimationDuration, 10, 1f);
                    break;
                case CollisionPoint.FROMLEFT:
                    gameObject.transform.DOPunchPosition(new Vector3(brickMoveForce, 0f, 0), brickAnimationDuration, 10, 1f);
                    break;
                case CollisionPoint.FROMRIGHT:
                    gameObject.transform.DOPunchPosition(new Vector3(-brickMoveForce, 0f, 0), brickAnimationDuration, 10, 1f);
                    break;
                case CollisionPoint.FROMTOP:
                    gameObject.transform.DOPunchPosition(new Vector3(0f, -brickMoveForce, 0), brickAnimationDuration, 10, 1f);
                    break;
                default:
                    break;
            }


            isMovingAccordingToCollision = false;
        }

        if (currentCollision >= totalCollisionToDestroy)
        {
            shifterParent.BrickDestroyed();
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag.Equals("Ball"))
        {
            if (GameManager.Instance.ballController.isMegaSpin)
            {
                GameManager.Instance.playerController.ShakeCamera(true);
            }
            else if (GameManager.Instance.ballController.isDestructiveSpin)
            {
                GameManager.Instance.playerController.ShakeCamera(false);
            }

            SoundManager.Instance.PlaySound(InGameSoundTypes.BRICK);

            // Spin modes also damage neighbours: mega spin reaches 2 brick widths out with 3
            // damage per brick; destructive spin area 1 and damage 2;
            // normal spin area 1 and damage 1.
            if (GameManager.Instance.ballController.isMegaSpin)
            {
                // The area hit uses fixed values and runs before this brick's own damage, which
                // comes from the amounts set on GameManager.
                DestructiveEffect(2, 3);
                currentCollision += GameManager.Instance.megaSpinDamage;
                collision.gameObject.GetComponent<BallController>().InstantiateMegaSpinTouchImage();
            }
            else if (GameManager.Instance.ballController.isDestructiveSpin)
            {
                DestructiveEffect(1, 2);
                currentCollision += GameManager.Instance.destructiveSpinDamage;
                collision.gameObject.GetComponent<BallController>().InstantiateDestructiveSpinTouchImage(gameObject);
            }
            else if (GameManager.Instance.ballController.isNormalSpin)
            {
                DestructiveEffect(1, 1);
                currentCollision += GameManager.Instance.normalSpinDamage;
            }
            else
            {
                currentCollision++;
            }
            ShakeGameObjectAndCheckOther(Return2Dside(collision));
        }
    }

    private void InstantiateLifeBonusIfNeeded()
    {
        if (GameManager.Instance.ballController.isMegaSpin && !GameManager.Instance.isBonusLevel)
        {
            // The chance in percent is 10, plus a tenth of the level, plus half the level's
            // deaths, each rounded down. Level 25 with 3 deaths gives 10 + 2 + 1 = 13, and it only
            // applies while lives are below the maximum.
            if (Random.Range(0, 100) < 10 + (int)(GameManager.Instance.currentLevel / 10f) + (int)(GameManager.Instance.currentLevelDeathCount / 2f)
                && GameConstants.Instance.CurrentLife < GameConstants.Instance.MaxLife)
            {
                GameManager.Instance.bonusManager.chosenBonus = GameManager.Instance.bonusManager.bonuses[4];
                GameManager.Instance.bonusManager.InstantiateBonus(transform.position);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.tag.Equals("BrickDestroyer"))
        {
            Destroy(collision.gameObject);
            // Counts as full damage, so the check below reports the brick at once.
            currentCollision = totalCollisionToDestroy;
        }
        if (collision.transform.tag.Equals("Ball") || collision.transform.tag.Equals("FireAmmo") || collision.transform.tag.Equals("CannonBonus"))
        {
            if (collision.transform.tag.Equals("FireAmmo"))
            {
                Destroy(collision.gameObject);
            }
            SoundManager.Instance.PlaySound(InGameSoundTypes.BRICK);
            // Fire ammo always deals 1 and the fireball bonus deals the mega spin amount. Unlike
            // collisions, normal spin here deals 1.
            if (collision.transform.tag.Equals("FireAmmo"))
            {
                currentCollision++;
            }
            else if (GameManager.Instance.ballController.isMegaSpin)
            {
                currentCollision += GameManager.Instance.megaSpinDamage;
            }
            else if (GameManager.Instance.bonusManager.isFireBallBonusActive)
            {
                currentCollision += GameManager.Instance.megaSpinDamage;
            }
            else if (GameManager.Instance.ballController.isDestructiveSpin)
            {
                currentCollision += GameManager.Instance.destructiveSpinDamage;
                
            }
            else
            {
                currentCollision++;
            }
        }


        // Runs for every trigger, whatever its tag.
        if (currentCollision >= totalCollisionToDestroy)
        {
            shifterParent.BrickDestroyed();
        }
    }

    private void DestructiveEffect(int areaEffect, int damage)
    {
        // The area is a square of side 2 × area × width centred on the brick. With width 1 and
        // area 2 it spans 4 by 4, reaching two bricks out in every direction, diagonals included.
        megaSpinHits = Physics2D.OverlapAreaAll(new Vector2(gameObject.transform.position.x - areaEffect * brickWidth, gameObject.transform.position.y + areaEffect * brickWidth), new Vector2(gameObject.transform.position.x + areaEffect * brickWidth, gameObject.transform.position.y - areaEffect * brickWidth));
        foreach (var item in megaSpinHits)
        {
            // Skips this brick and any collider whose object has no BrickManager component.
            if (item.gameObject != gameObject && item.gameObject.GetComponent<BrickManager>() != null)
            {
                item.gameObject.GetComponent<BrickManager>().ExplodeBrick(damage);
            }
        }

    }

    private CollisionPoint Return2Dside(Collision2D collision)
    {
        diference = new Vector2(collision.gameObject.transform.position.x, collision.gameObject.transform.position.y) - new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);

        sign = new Vector2(collision.gameObject.transform.position.x, collision.gameObject.transform.position.y).y < new Vector2(gameObject.transform.position.x, gameObject.transform.position.y).y ? -1.0f : 1.0f;

        // Vector2.Angle gives 0 to 180; the sign from the y test turns it into -180 to 180,
        // negative when the ball is below.
        angle = Vector2.Angle(Vector2.right, diference) * sign;

        // An offset of (1, 0.5) gives about 27 degrees, so FROMRIGHT; (1, 1) gives 45, so FROMTOP.
        // Exactly -45 falls to FROMBOTTOM, and 180 to FROMLEFT.
        if (angle > -45 && angle < 45)
        {
            currentColPoint = CollisionPoint.FROMRIGHT;
        }
        else if (angle >= 45 && angle < 135)
        {
            currentColPoint = CollisionPoint.FROMTOP;
        }
        else if (angle <= -45 && angle > -135)
        {
            currentColPoint = CollisionPoint.FROMBOTTOM;
        }
        else
        {
            currentColPoint = CollisionPoint.FROMLEFT;
        }
        return currentColPoint;
    }

    private RaycastHit2D InitializeRaycast2D(GameObject orginGameObject, CollisionPoint collisionPoint)
    {
        switch (collisionPoint)
        {
            case CollisionPoint.FROMBOTTOM:
                // Each cast uses a square half a brick wide and travels one width away from the
                // struck side, so a ball from below casts upward.
                return Physics2D.BoxCast(orginGameObject.transform.position, new Vector2(brickWidth, brickWidth) / 2f, 0, orginGameObject.transform.up, brickWidth);
            case CollisionPoint.FROMLEFT:
                return Physics2D.BoxCast(orginGameObject.transform.position, new Vector2(brickWidth, brickWidth) / 2f, 0, orginGameObject.transform.right, brickWidth);
            case CollisionPoint.FROMRIGHT:
                return Physics2D.BoxCast(orginGameObject.transform.position, new Vector2(brickWidth, brickWidth) / 2f, 0, -orginGameObject.transform.right, brickWidth);
            case CollisionPoint.FROMTOP:
                return Physics2D.BoxCast(orginGameObject.transform.position, new Vector2(brickWidth, brickWidth) / 2f, 0, -orginGameObject.transform.up, brickWidth);
            default:
                return hit;
        }
    }

    private void InitializeObstacleVariables(int life)
    {
        totalCollisionToDestroy = life;
    }

    private IEnumerator AnimateBrick()
    {
        
        // In the level designer there is no wobble. Otherwise a new 1-second shake of up to 10
        // degrees starts every second, so each ends as the next begins.
        if (!GameManager.Instance.isLevelDesigner)
        {
            while (true)
            {
                transform.DOShakeRotation(1f, 10f, 2, 90f, true);
                yield return new WaitForSeconds(1);
            }
        }
    }
}
