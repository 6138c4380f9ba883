/*
 * Drives a ground knife enemy. It falls under gravity 5 until it first hits layer 10, then turns
 * gravity off, draws a random attack distance and starts FindPlayer, which re-runs every half
 * second. Each pass box-casts for the player and either sets speedMove and facing to close in, or
 * stops and starts AnimationAttack when the player is in range and the cooldown has passed. Update
 * eases horizontal velocity toward speedMove, and the death event stops every coroutine.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;

public class EnemyKnifeControl : MonoBehaviour
{
    public EnemyData dataEnemyKnife;
    public SkeletonAnimation skeletonAnimation;
    public LayerMask layerMask, layerMaskEnemy;
    [SpineAnimation]
    public string idle;
    int idle_Hash;
    [SpineAnimation]
    public string run;
    int run_Hash;
    [SpineAnimation]
    public string attack;
    int attack_Hash;
    public GameObject boundingBox;
    public EnemyHealth enemyHealth;
    public Rigidbody2D rgb;
    public Transform myTransform;
    Spine.AnimationState animationState;
    Spine.Skeleton skeleton;
    RaycastHit2D hitPlayer;
    float distance;
    float distanceAttack;
    float speedMove;
    bool touchGround;
    float velocity;
    /// <summary>
    /// Hash of the animation last set on track 0, checked before each SetAnimation so a looping
    /// clip already playing is not restarted; OnEnable resets it to 0 so the first request after
    /// enabling goes through.
    /// </summary>
    int currentAnimation;
    bool touchBarrier;
    float timePreviousAttack;
    bool isAttacking;
    void OnEnable()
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
        skeleton = skeletonAnimation.Skeleton;
        animationState = skeletonAnimation.AnimationState;
        enemyHealth.eventEnemyDead += Dead;
        idle_Hash = Animator.StringToHash(idle);
        run_Hash = Animator.StringToHash(run);
        attack_Hash = Animator.StringToHash(attack);
    }
    void Update()
    {
        if (!enemyHealth.isDead)
        {
            // Closes 20% of the gap each frame: from 0 toward a speedMove of 4 it goes 0.8, 1.44,
            // 1.95, so the ramp depends on frame rate.
            velocity = Mathf.Lerp(velocity, speedMove, 0.2f);
            // Vertical speed is left to gravity, so the enemy falls until it lands; once gravity is
            // off it only slides along the ground.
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
            // Landing is handled once: touchGround keeps a later layer 10 contact from starting a
            // second FindPlayer loop, and zero gravity with zero velocity holds the enemy on the
            // surface.
            if (collision.gameObject.layer == 10)
            {
                rgb.gravityScale = 0;
                rgb.velocity = Vector2.zero;
                if (currentAnimation != idle_Hash)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idle_Hash;
                }
                distanceAttack = Random.Range(dataEnemyKnife.minDistanceAttack, dataEnemyKnife.maxDistanceAttack);
                StartCoroutine(FindPlayer());
                touchGround = true;
            }
        }
        else
        {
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
    void OnCollisionExit2D(Collision2D collision)
    {
        if (touchGround)
        {
            if (collision.gameObject.layer == 27)
            {
                touchBarrier = false;
            }
        }
    }
    /// <summary>
    /// Stops the search loop and any attack in progress, and puts away the knife box that the
    /// stopped attack can no longer turn off; Update zeroes the velocity on its own once isDead is
    /// set.
    /// </summary>
    void Dead()
    {
        StopAllCoroutines();
        boundingBox.SetActive(false);
    }
    IEnumerator FindPlayer()
    {
        // Zero direction and zero distance make this an overlap test of sizeBox around the enemy;
        // only colliders in layerMask count.
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyKnife.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            // Positive means the player is to the right. With distanceAttack 2, a distance of 3
            // runs right, -3 runs left, and 1.5 stops and attacks.
            distance = hitPlayer.point.x - myTransform.position.x;
            if (distance > distanceAttack && !touchBarrier)
            {

                skeleton.FlipX = false;
                speedMove = dataEnemyKnife.startSpeed;
                // The run animation is held back during an attack so the clip is not cut, but
                // speedMove is still set, so the enemy can move while the attack plays.
                if (currentAnimation != run_Hash && !isAttacking)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = run_Hash;
                }

            }
            if (distance < -distanceAttack && !touchBarrier)
            {

                skeleton.FlipX = true;
                speedMove = -dataEnemyKnife.startSpeed;
                if (currentAnimation != run_Hash && !isAttacking)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = run_Hash;
                }
            }

            // When touchBarrier is set and the player is out of range, none of the three branches
            // runs, and speedMove keeps the 0 that the barrier contact gave it.
            if (Mathf.Abs(distance) <= distanceAttack)
            {
                if (currentAnimation != idle_Hash && !isAttacking)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idle_Hash;
                }
                // Checked only on each half-second pass, so the real gap rounds up: with
                // timeAttack 1.2, attacks start about 1.5 s apart.
                if (Time.time - timePreviousAttack >= dataEnemyKnife.timeAttack)
                {
                    StartCoroutine(AnimationAttack());
                    timePreviousAttack = Time.time;
                }
                speedMove = 0;
                if (distance > 0)
                {
                    skeleton.FlipX = false;
                }
                else
                {
                    skeleton.FlipX = true;
                }
            }
        }
        else
        {
            speedMove = 0;
            if (currentAnimation != idle_Hash && !isAttacking)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idle_Hash;
            }
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayer());
    }
    /// <summary>
    /// Holds isAttacking for the whole clip so FindPlayer leaves the animation alone; boundingBox
    /// is active only from 0.2 s after the clip starts until its track entry completes, then idle
    /// resumes.
    /// </summary>
    IEnumerator AnimationAttack()
    {
        isAttacking = true;
        if(currentAnimation != attack_Hash)
        {
            animationState.SetAnimation(0, attack, false);
            currentAnimation = attack_Hash;
        }
        yield return new WaitForSeconds(0.2f);
        boundingBox.SetActive(true);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        boundingBox.SetActive(false);
        if (currentAnimation != idle_Hash)
        {
            animationState.SetAnimation(0, idle, true);
            currentAnimation = idle_Hash;
        }
        isAttacking = false;
    }
}
