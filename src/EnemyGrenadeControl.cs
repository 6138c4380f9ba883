/*
 * Controls a ground soldier that falls under gravity and lands. It then keeps scanning a box
 * around itself for anything on layerMask and throws a pooled grenade at it. The first landing
 * collision picks one of two searches: FindPlayer, which walks, or FindPlayerWhenHigh, which only
 * turns and throws. Each search repeats itself every 0.5 s by starting a fresh copy of itself. The
 * searches set speedMove, which Update eases into the rigidbody's x velocity, and they start
 * AttackBoom_Animation when the cooldown allows. The Spine event handler AttackBoom then spawns
 * the grenade at the effect bone and throws it. OnEnable resets the per-life state so a pooled
 * soldier starts falling again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;


public class EnemyGrenadeControl : MonoBehaviour
{
    public EnemyData dataEnemyGrenade;
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;
    /// <summary>
    /// Chosen at random on landing. Within this horizontal distance the soldier stops and throws,
    /// and beyond it the walking search moves closer.
    /// </summary>
    private float distanceAttack;
    [SpineAnimation]
    public string idle;
    /// <summary>
    /// Hashes of the animation names. They are compared with currentAnimation only so that an
    /// animation already playing isn't restarted.
    /// </summary>
    private int idle_Hash;
    [SpineAnimation]
    public string run;
    private int run_Hash;
    [SpineAnimation]
    public string attack;
    private int attack_Hash;
    [SpineBone]
    public string stringBoneEffect;
    [SpineEvent]
    public string eventAttackBoom;
    public Transform myTransform;
    public LayerMask layerMask;
    /// <summary>
    /// Scales the horizontal distance to the target into a throw force, which is capped at 400.
    /// </summary>
    public float forceAttackBoom;
    public Rigidbody2D rgb;
    public BoxCollider2D boxCollider;
    public GameObject boom;
    private Bone boneEffect;

    private float speedMove;
    private Spine.AnimationState animationState;
    private Skeleton skeleton;
    private RaycastHit2D hitPlayer;
    private float distance;
    private Vector3 positionSpawnBoom;
    /// <summary>
    /// Follows the renderer's visibility callbacks. AttackBoom_Animation only plays while this is
    /// true.
    /// </summary>
    private bool inScene;
    private float forceThrow;
    private float velocity;
    private bool touchGround;
    private int currentAnimation;
    /// <summary>
    /// True while touching a layer 27 collider. While it is set the walking branches don't run, so
    /// speedMove stays at the 0 set on contact.
    /// </summary>
    private bool touchBarrier;
    /// <summary>
    /// Time.time when the last attack was started, checked against dataEnemyGrenade.timeAttack as a
    /// cooldown.
    /// </summary>
    private float timePreviousAttack;
    private bool isAttacking;

    /// <summary>
    /// Runs before Start on the first enable, so it touches only the rigidbody and plain fields.
    /// Setting gravityScale back to 5 makes a reused soldier fall until the landing handler zeroes
    /// it again.
    /// </summary>
    private void OnEnable()
    {
        speedMove = 0;
        velocity = 0;
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 5;
        touchGround = false;
        currentAnimation = 0;
        touchBarrier = false;
        isAttacking = false;
    }

    // Use this for initialization
    void Start()
    {
        // Subscriptions are made once here, not in OnEnable, so pooled reuse doesn't add duplicate
        // handlers.
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneEffect = skeleton.FindBone(stringBoneEffect);
        enemyHealth.eventEnemyDead += Dead;
        animationState.Event += AttackBoom;
        idle_Hash = Animator.StringToHash(idle);
        run_Hash = Animator.StringToHash(run);
        attack_Hash = Animator.StringToHash(attack);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the first collision with ground, layer 10 or 14, counts as landing. It freezes
        // gravity and picks this soldier's attack range within [minDistanceAttack,
        // maxDistanceAttack].
        if (!touchGround)
        {
            if (collision.gameObject.layer != 10 && collision.gameObject.layer != 14)
            {
                return;
            }
            rgb.gravityScale = 0;
            rgb.velocity = Vector2.zero;
            if (currentAnimation != idle_Hash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idle_Hash;
            }
            distanceAttack = Random.Range(dataEnemyGrenade.minDistanceAttack, dataEnemyGrenade.maxDistanceAttack);
            // Layer 14 starts a stationary search that only turns and throws. Layer 10 starts a
            // search that also walks.
            if(collision.gameObject.layer == 14)
            {
                StartCoroutine(FindPlayerWhenHigh());
            }
            if (collision.gameObject.layer == 10)
            {
                StartCoroutine(FindPlayer());
            }
            touchGround = true;
        }
        else
        {
            // After landing, only barrier contacts matter. Touching one stops the soldier and
            // switches it to idle.
            if(collision.gameObject.layer == 27)
            {
                speedMove = 0;
                touchBarrier = true;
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
        if(collision.gameObject.layer == 27)
        {
            touchBarrier = false;
        }
    }

    private void OnBecameInvisible()
    {
        inScene = false;
    }

    private void OnBecameVisible()
    {
        inScene = true;
    }

    private void Update()
    {
        if (!enemyHealth.isDead)
        {
            velocity = Mathf.Lerp(velocity, speedMove, 0.2f);
            // speedMove, in units per second, is eased in at 20% per frame; y is left to gravity,
            // so the soldier falls until it lands.
            rgb.velocity = new Vector2(velocity, rgb.velocity.y);
        }
        else
        {
            rgb.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Ends the search chain and any attack that is still waiting for its animation.
    /// </summary>
    void Dead()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// A BoxCast with zero direction and zero distance only tests whether the sizeBox box overlaps
    /// the layerMask at the soldier's position. The hit point's x then tells which side the target
    /// is on. When the soldier is dead the if fails, so no further copy is started and the chain
    /// ends.
    /// </summary>
    IEnumerator FindPlayer()
    {
        if (!enemyHealth.isDead)
        {
            hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyGrenade.sizeBox, 0f, Vector2.zero, 0f, layerMask);
            if (hitPlayer)
            {
                distance = hitPlayer.point.x - myTransform.position.x;
                // Example with distanceAttack 3: at distance -2 the soldier stops, faces left and
                // throws if the cooldown is over. At -5 the next branch makes it walk left at
                // -startSpeed.
                if (Mathf.Abs(distance) < distanceAttack)
                {
                    speedMove = 0;
                    if (currentAnimation != idle_Hash && !isAttacking)
                    {
                        animationState.SetAnimation(0, idle, true);
                        currentAnimation = idle_Hash;
                    }
                    // The cooldown restarts even when AttackBoom_Animation does nothing because
                    // the soldier is off screen.
                    if ((Time.time - timePreviousAttack) >= dataEnemyGrenade.timeAttack)
                    {
                        StartCoroutine(AttackBoom_Animation());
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
                // Each comparison is strict, so at exactly ±distanceAttack none of the three
                // branches runs and speedMove keeps its previous value.
                if (distance < -distanceAttack && !touchBarrier)
                {
                    if (currentAnimation != run_Hash && !isAttacking)
                    {
                        animationState.SetAnimation(0, run, true);
                        currentAnimation = run_Hash;
                    }
                    speedMove = -dataEnemyGrenade.startSpeed;
                    skeleton.FlipX = true;
                }
                if (distance > distanceAttack && !touchBarrier)
                {
                    if (currentAnimation != run_Hash && !isAttacking)
                    {
                        animationState.SetAnimation(0, run, true);
                        currentAnimation = run_Hash;
                    }
                    speedMove = dataEnemyGrenade.startSpeed;
                    skeleton.FlipX = false;
                }
            }
            else
            {
                if (currentAnimation != idle_Hash && !isAttacking)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idle_Hash;
                }
                speedMove = 0;
            }
            // The pause between scans, after which a new copy of this coroutine carries on the
            // loop.
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(FindPlayer());
        }
    }

    IEnumerator FindPlayerWhenHigh()
    {
        if (!enemyHealth.isDead)
        {
            hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyGrenade.sizeBox, 0f, Vector2.zero, 0f, layerMask);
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
                // This search uses maxDistanceAttack rather than the random distanceAttack, and it
                // never changes speedMove.
                if (Mathf.Abs(distance) < dataEnemyGrenade.maxDistanceAttack && (Time.time - timePreviousAttack) >= dataEnemyGrenade.timeAttack)
                {
                    timePreviousAttack = Time.time;
                    StartCoroutine(AttackBoom_Animation());
                }
            }
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(FindPlayerWhenHigh());
        }
    }

    /// <summary>
    /// isAttacking stays true for the whole attack clip, which stops the searches from switching to
    /// idle or run partway through. The wait is on the track 0 entry that was just set.
    /// </summary>
    public IEnumerator AttackBoom_Animation()
    {
        if (inScene)
        {
            isAttacking = true;
            animationState.SetAnimation(0, attack, false);
            currentAnimation = attack_Hash;
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            if (currentAnimation != idle_Hash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idle_Hash;
            }
            isAttacking = false;
        }
    }

    void AttackBoom(TrackEntry entry, Spine.Event e)
    {
        // Repeats the cast at the moment of the throw. If nothing is hit, the distance last found
        // by the search is kept.
        if (e.Data.name == eventAttackBoom)
        {
            if (!enemyHealth.isDead)
            {
                // The effect bone's skeleton-space position is mapped to world space to use as the
                // grenade's spawn point.
                positionSpawnBoom = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
                GameObject boomObject = ObjectPool.instance.GetObjectForType(boom.name, false, positionSpawnBoom, Vector3.zero);
                hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyGrenade.sizeBox, 0f, Vector2.zero, 0f, layerMask);
                if (hitPlayer)
                {
                    distance = hitPlayer.point.x - myTransform.position.x;
                }
                // Example with forceAttackBoom 50: a distance of 6 gives 300, and a distance of 10
                // gives 500, which is capped to 400. The force is applied along (±1, 1), so each
                // axis gets forceThrow and the grenade leaves at 45° on the side the soldier
                // faces.
                forceThrow = forceAttackBoom * Mathf.Abs(distance);
                if (forceThrow >= 400)
                {
                    forceThrow = 400;
                }
                if (!skeleton.FlipX)
                {
                    boomObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(1, 1) * forceThrow);
                }
                else
                {
                    boomObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1, 1) * forceThrow);
                }
            }
        }
    }
}
