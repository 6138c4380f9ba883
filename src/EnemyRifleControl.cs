/*
 * Controls a rifle enemy that falls under gravity 5 and, on its first contact with layer 10, lands
 * and starts two independent loops. FindPlayer polls for the player every 0.5 s and walks toward
 * it at startSpeed until it is within a distance rolled at landing, then stops and faces it.
 * Attack fires a pooled bullet every timeAttack seconds whenever the enemy is visible, in
 * whichever direction it faces, whether or not a player is in range. Death stops both loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class EnemyRifleControl : MonoBehaviour
{
    public EnemyData dataEnemyRifle;

    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;


    float distanceAttack;
    [SpineAnimation]
    public string idle;
    int idle_Hash;
    [SpineAnimation]
    public string run;
    int run_Hash;
    [SpineAnimation]
    public string attack;

    [SpineBone]
    public string stringBoneEffect;
    public Transform myTransform;
    public LayerMask layerMask;
    public LayerMask layerMaskPath;
    public GameObject bulletEnemy;
    public Rigidbody2D rgb;
    public LayerMask layerMaskEnemy;

    Bone boneEffect;

    float speedMove;

    Spine.AnimationState animationState;
    Skeleton skeleton;
    RaycastHit2D hitPlayer;
    float distance;
    bool inScene;

    Vector3 position;
    Vector3 rotation;


    bool melee;
    /// <summary>
    /// False until the first landing; it separates the landing branch from the barrier branch in
    /// the collision callbacks.
    /// </summary>
    bool touchGround;
    float velocity;

    int currentAnimation;
    bool touchBarrier;
    private void OnEnable()
    {
        touchGround = false;
        speedMove = 0;
        velocity = 0;
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 5;
        currentAnimation = 0;
        touchBarrier = false;
    }
    void Start()
    {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneEffect = skeleton.FindBone(stringBoneEffect);
        enemyHealth.eventEnemyDead += Dead;
        idle_Hash = Animator.StringToHash(idle);
        run_Hash = Animator.StringToHash(run);
    }

    void Update()
    {

        if (!enemyHealth.isDead)
        {
            velocity = Mathf.Lerp(velocity, speedMove, 0.2f);
            // Eases the x velocity 20% of the way to speedMove each frame while keeping the
            // current y velocity.
            rgb.velocity = new Vector2(velocity, rgb.velocity.y);
        }
        else
        {
            rgb.velocity = Vector2.zero;
        }
    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!touchGround)
        {
            if (collision.gameObject.layer == 10)
            {
                rgb.gravityScale = 0;
                rgb.velocity = Vector2.zero;
                if (currentAnimation != idle_Hash)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idle_Hash;
                }
                // Rolled once per landing between the data's min and max attack distance.
                distanceAttack = UnityEngine.Random.Range(dataEnemyRifle.minDistanceAttack, dataEnemyRifle.maxDistanceAttack);

                StartCoroutine(FindPlayer());
                StartCoroutine(Attack());
                touchGround = true;
            }
        }
        else
        {
            // After landing, layer 27 stops the walk, and touchBarrier keeps FindPlayer from
            // setting a run speed until the contact ends.
            if (collision.gameObject.layer == 27)
            {
                touchBarrier = true;
                speedMove = 0;
                if (currentAnimation != idle_Hash)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idle_Hash;
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (touchGround)
        {
            if (collision.gameObject.layer == 27)
            {
                touchBarrier = false;
            }
        }
    }

    void OnBecameVisible()
    {
        inScene = true;
    }

    void OnBecameInvisible()
    {
        inScene = false;
    }

    void Dead()
    {
        StopAllCoroutines();
    }

    IEnumerator FindPlayer()
    {
        // A zero-length BoxCast works as an overlap test of a sizeBox box on the enemy. distance
        // is the signed x offset to the hit, negative to the left.
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyRifle.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            distance = hitPlayer.point.x - myTransform.position.x;
            // This uses <=, so with distanceAttack 3 an offset of exactly 3 stops and faces the
            // player. An offset of 3.5 runs right at startSpeed, and -3.5 runs left.
            if (Mathf.Abs(distance) <= distanceAttack)
            {
                melee = true;
                speedMove = 0;
                if (currentAnimation != idle_Hash)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idle_Hash;
                }
                if (distance < 0 && melee)
                {
                    skeleton.FlipX = true;
                }
                if (distance > 0 && melee)
                {
                    skeleton.FlipX = false;
                }
            }
            if (distance < -distanceAttack && !touchBarrier)
            {
                melee = false;
                if (currentAnimation != run_Hash)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = run_Hash;
                }
                speedMove = -dataEnemyRifle.startSpeed;
                skeleton.FlipX = true;
            }
            if (distance > distanceAttack && !touchBarrier)
            {
                melee = false;
                if (currentAnimation != run_Hash)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = run_Hash;
                }
                speedMove = dataEnemyRifle.startSpeed;
                skeleton.FlipX = false;
            }
        }
        else
        {
            if (currentAnimation != idle_Hash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idle_Hash;
            }
            speedMove = 0;
        }
        // Restarts itself every 0.5 s as a new coroutine; stopping the component's coroutines, as
        // Dead does, ends the chain.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayer());
    }
    /// <summary>
    /// Fires regardless of the player's distance, gated only by visibility; the timer keeps running
    /// while the enemy is off screen.
    /// </summary>
    IEnumerator Attack()
    {
        if (inScene)
        {
            // The attack plays once on track 1 above the idle or run loop on track 0. A queued
            // empty animation, with a 0.5 s mix after a 0.1 s delay, fades that track out.
            TrackEntry trackAttack = animationState.SetAnimation(1, attack, false);
            trackAttack.AttachmentThreshold = 1;
            trackAttack.MixDuration = 0;

            TrackEntry trackEmty = animationState.AddEmptyAnimation(1, 0.5f, 0.1f);
            trackEmty.AttachmentThreshold = 1;


            position = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
            // FlipX true means facing left and gives a 90° bullet rotation; facing right gives
            // -90°.
            if (skeleton.FlipX)
            {
                rotation = new Vector3(0, 0, 90);
            }
            else
            {
                rotation = new Vector3(0, 0, -90);
            }

            GameObject newBullet = ObjectPool.instance.GetObjectForType(bulletEnemy.name, false, position, rotation);
            // Damage comes from this enemy's data and is set on every bullet taken from the pool.
            newBullet.GetComponent<BulletEnemyControl>().damge = dataEnemyRifle.damage;
        }
        yield return new WaitForSeconds(dataEnemyRifle.timeAttack);
        StartCoroutine(Attack());
    }
}
