/*
 * Drives a grenade-throwing enemy that drops from above. It first hangs idle, then glides on a
 * parachute with lighter gravity, and drops fast if a trigger on layer 12 cuts the descent. Its
 * first collision with layer 10 or 14 lands it and starts a half-second search loop: on layer 10
 * it walks toward the player and attacks within a random range, and on layer 14 it stays put and
 * only turns and attacks. An attack plays a one-shot animation whose Spine event spawns a pooled
 * grenade, thrown with a force scaled by the distance to the player. The landing flag lives on the
 * shared EnemyHealth, and death stops every loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class EnemyParachutistGrenade : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;
    public EnemyData dataEnemyParachutistGrenade;

    /// <summary>
    /// Rolled on each landing between the data's min and max attack distance; only the walking
    /// search loop reads it.
    /// </summary>
    float distanceAttack;
    [SpineAnimation]
    public string attack;
    int attackHash;
    [SpineAnimation]
    public string falling;
    int fallingHash;
    [SpineAnimation]
    public string idle;
    int idleHash;
    [SpineAnimation]
    public string parachute;
    int parachuteHash;
    [SpineAnimation]
    public string run;
    int runHash;

    [SpineEvent]
    public string eventAttackBoom;

    [SpineBone]
    public string strBoneEffect;
    public Transform myTransform;
    public LayerMask layerMask;
    public Rigidbody2D rgb;

    public BoxCollider2D boxCollider;


    public GameObject boom;
    public float forceAttackBoom;


    float speedMove;
    RaycastHit2D hitPlayer;
    float distance;
    Vector3 positionSpawnBoom;

    bool inScene;

    float velocity;

    /// <summary>
    /// Hash of the animation last set on track 0. It lets the code skip SetAnimation calls that
    /// would restart a loop already playing; it is reset to 0 on enable so the first animation is
    /// set.
    /// </summary>
    int currentAnimation;
    bool touchBarrier;
    /// <summary>
    /// Time the last attack started. OnEnable does not reset it, so after re-enabling the cooldown
    /// carries on from the previous run.
    /// </summary>
    float timePreviousAttack;
    bool isAttacking;

    Vector3 position;
    Vector3 rotation;

    Spine.AnimationState animationState;
    Skeleton skeleton;
    Bone boneEffect;
    Coroutine parachuteCoroutine;
    private void OnEnable()
    {
        speedMove = 0;
        velocity = 0;
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 10;

        currentAnimation = 0;
        touchBarrier = false;
        isAttacking = false;
        parachuteCoroutine = StartCoroutine(ControlParachute());
    }
    /// <summary>
    /// Waits for the end of the frame so that Start, which runs after the first OnEnable, has
    /// cached animationState and skeleton. It then shows idle facing left for 0.5 s and opens the
    /// chute by switching animation and cutting gravity from 10 to 3.
    /// </summary>
    IEnumerator ControlParachute()
    {
        yield return new WaitForEndOfFrame();
        animationState.SetAnimation(0, idle, true);
        currentAnimation = idleHash;
        skeleton.FlipX = true;
        yield return new WaitForSeconds(0.5f);
        animationState.SetAnimation(0, parachute, true);
        currentAnimation = parachuteHash;
        rgb.gravityScale = 3;
    }
    void Start()
    {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        attackHash = Animator.StringToHash(attack);
        fallingHash = Animator.StringToHash(falling);
        idleHash = Animator.StringToHash(idle);
        parachuteHash = Animator.StringToHash(parachute);
        runHash = Animator.StringToHash(run);
        enemyHealth.eventEnemyDead += Dead;
        animationState.Event += AttackBoom;
        boneEffect = skeleton.FindBone(strBoneEffect);
    }
    /// <summary>
    /// Only before landing: a trigger on layer 12 cancels any pending chute opening, raises gravity
    /// to 12 and switches to the falling loop.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!enemyHealth.isTouchGround)
        {
            if (collision.gameObject.layer == 12)
            {
                if (parachuteCoroutine != null)
                    StopCoroutine(parachuteCoroutine);
                rgb.gravityScale = 12;
                if (currentAnimation != fallingHash)
                {
                    animationState.SetAnimation(0, falling, true);
                    currentAnimation = fallingHash;
                }
            }
        }
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!enemyHealth.isTouchGround)
        {
            // Before landing, contacts with other layers are ignored and leave the descent as it
            // is.
            if (collision.gameObject.layer != 10 && collision.gameObject.layer != 14)
            {
                return;
            }
            // A chute that has not opened yet stays shut once the enemy is down.
            if (parachuteCoroutine != null)
            {
                StopCoroutine(parachuteCoroutine);
            }
            // Gravity and velocity are zeroed so the enemy stays at the landing height; Update
            // keeps the y velocity at zero from then on.
            rgb.gravityScale = 0;
            rgb.velocity = Vector2.zero;
            if (currentAnimation != idleHash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idleHash;
            }
            distanceAttack = UnityEngine.Random.Range(dataEnemyParachutistGrenade.minDistanceAttack, dataEnemyParachutistGrenade.maxDistanceAttack);
            // Layer 14 starts the stationary loop and layer 10 the walking loop. Setting
            // isTouchGround sends every later contact to the barrier branch instead of landing
            // again.
            if (collision.gameObject.layer == 14)
            {
                enemyHealth.isTouchGround = true;
                StartCoroutine(FindPlayerWhenHigh());
            }
            if (collision.gameObject.layer == 10)
            {
                enemyHealth.isTouchGround = true;
                StartCoroutine(FindPlayer());
            }
        }
        else
        {
            // After landing, touching layer 27 halts movement, and touchBarrier keeps FindPlayer
            // from setting a run speed until OnCollisionExit2D clears it.
            if (collision.gameObject.layer == 27)
            {
                speedMove = 0;
                touchBarrier = true;
                if (currentAnimation != idleHash)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idleHash;
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 27)
        {
            touchBarrier = false;
        }
    }
    void OnBecameInvisible()
    {
        inScene = false;
    }

    void OnBecameVisible()
    {
        inScene = true;
    }

    void Update()
    {

        if (!enemyHealth.isDead)
        {
            // Eases the x speed 20% of the way to speedMove each frame, e.g. from 0 toward 5 it
            // goes 1, 1.8, 2.44 and so on.
            velocity = Mathf.Lerp(velocity, speedMove, 0.2f);
            rgb.velocity = new Vector2(velocity, 0);
        }
        else
        {
            rgb.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Stops the search loops, any pending chute opening and any running attack, including the part
    /// of Attack that restores idle and clears isAttacking.
    /// </summary>
    void Dead()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The BoxCast with zero direction and distance acts as an overlap test of a sizeBox box on the
    /// enemy against layerMask. distance is the signed x offset to the hit point, negative when it
    /// lies to the left.
    /// </summary>
    IEnumerator FindPlayer()
    {
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutistGrenade.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            distance = hitPlayer.point.x - myTransform.position.x;
            // Example with distanceAttack 4: an offset of -2 stops, faces left and attacks once
            // timeAttack has passed, and -7 runs left at startSpeed. An offset of exactly ±4
            // matches no branch, so the previous speed is kept.
            if (Mathf.Abs(distance) < distanceAttack)
            {
                speedMove = 0;
                if (currentAnimation != idleHash && !isAttacking)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idleHash;
                }
                if (Time.time - timePreviousAttack >= dataEnemyParachutistGrenade.timeAttack)
                {
                    // The cooldown restarts even when Attack does nothing because the enemy is off
                    // screen.
                    StartCoroutine(Attack());
                    timePreviousAttack = Time.time;
                }
                if (distance < 0)
                {
                    skeleton.FlipX = true;
                }
                if (distance > 0)
                {
                    skeleton.FlipX = false;
                }
            }
            if (distance < -distanceAttack && !touchBarrier)
            {
                if (currentAnimation != runHash && !isAttacking)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = runHash;
                }
                speedMove = -dataEnemyParachutistGrenade.startSpeed;
                skeleton.FlipX = true;
            }
            if (distance > distanceAttack && !touchBarrier)
            {
                if (currentAnimation != runHash && !isAttacking)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = runHash;
                }
                speedMove = dataEnemyParachutistGrenade.startSpeed;
                skeleton.FlipX = false;
            }
        }
        else
        {
            if (currentAnimation != idleHash && !isAttacking)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idleHash;
            }
            speedMove = 0;
        }
        // Each pass waits 0.5 s and starts a fresh copy of itself; the chain ends when the
        // component's coroutines are stopped, as Dead does.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayer());
    }
    /// <summary>
    /// Loop for a layer 14 landing: it never moves, only turns to the player and attacks within the
    /// data's maxDistanceAttack rather than the rolled distance, on the same cooldown.
    /// </summary>
    IEnumerator FindPlayerWhenHigh()
    {
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutistGrenade.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            distance = hitPlayer.point.x - myTransform.position.x;
            if (distance < 0)
            {
                skeleton.FlipX = true;
            }
            if (distance > 0)
            {
                skeleton.FlipX = false;
            }
            if (Mathf.Abs(distance) < dataEnemyParachutistGrenade.maxDistanceAttack && Time.time - timePreviousAttack >= dataEnemyParachutistGrenade.timeAttack)
            {
                timePreviousAttack = Time.time;
                StartCoroutine(Attack());
            }
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayerWhenHigh());
    }
    /// <summary>
    /// Does nothing while the enemy is not visible. Otherwise it plays the attack once, waits for
    /// it to end and returns to idle; the grenade itself comes from the animation's event in
    /// AttackBoom.
    /// </summary>
    public IEnumerator Attack()
    {
        if (inScene)
        {
            isAttacking = true;
            animationState.SetAnimation(0, attack, false);
            currentAnimation = attackHash;
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            if (currentAnimation != idleHash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idleHash;
            }
            isAttacking = false;
        }
    }

    /// <summary>
    /// Subscribed to every Spine event of this skeleton in Start; only the event named
    /// eventAttackBoom, received while alive, spawns a grenade.
    /// </summary>
    void AttackBoom(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == eventAttackBoom && !enemyHealth.isDead)
        {
            // Bone coordinates are in skeleton space, so they are converted to world space through
            // the skeleton's transform.
            positionSpawnBoom = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
            GameObject newBullet = ObjectPool.instance.GetObjectForType(boom.name, false, positionSpawnBoom, Vector3.zero);

            hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutistGrenade.sizeBox, 0, Vector2.zero, 0, layerMask);
            // If nothing is hit, the distance last found by the search is kept.
            if (hitPlayer)
            {
                distance = hitPlayer.point.x - myTransform.position.x;
            }
            // Throw strength grows with the horizontal offset and is capped at 300. With
            // forceAttackBoom 40, an offset of 5 gives 200, and an offset of 10 gives 400, which
            // is cut to 300.
            forceThrow = forceAttackBoom * Mathf.Abs(distance);

            if (forceThrow >= 300)
                forceThrow = 300;
            // FlipX false means facing right, so the grenade goes right and upward. The direction
            // vector is not normalized, so the applied force is about 1.8 times forceThrow.
            if (!skeleton.FlipX)
            {
                newBullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(1, 1.5f) * forceThrow);
            }
            else
            {
                newBullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1, 1.5f) * forceThrow);
            }
        }
    }
    /// <summary>
    /// Last computed throw force, written only by AttackBoom.
    /// </summary>
    float forceThrow;
}
