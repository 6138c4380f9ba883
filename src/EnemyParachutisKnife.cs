/*
 * Controls a knife enemy that drops in by parachute. On enable it falls with gravity 10;
 * ControlParachute then idles for half a second and plays the parachute animation at gravity 3,
 * and a layer 12 trigger before landing cancels that for a fast fall at gravity 12. Its first
 * collision with layer 10 or 14 stops the fall, sets EnemyHealth.isTouchGround and starts a search
 * loop that re-runs every half second. Attack plays the clip and switches the knife box on for
 * most of it, and the death event stops every coroutine.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;

public class EnemyParachutisKnife : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;
    public EnemyData dataEnemyParachutistKnife;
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
    public Transform myTransform;
    public LayerMask layerMask;
    public Rigidbody2D rgb;
    public BoxCollider2D boxCollider;
    public GameObject boundingBox;
    float speedMove;
    RaycastHit2D hitPlayer;
    float distance;
    Vector3 positionSpawnBoom;
    float velocity;
    int currentAnimation;
    bool touchBarrier;
    float timePreviousAttack;
    bool isAttacking;
    Vector3 position, rotation;
    Spine.AnimationState animationState;
    Spine.Skeleton skeleton;
    /// <summary>
    /// Held so that landing or the layer 12 trigger can stop only the chute sequence.
    /// </summary>
    Coroutine coroutineParachute;

    /// <summary>
    /// On the first enable this runs before Start, which is why ControlParachute waits for the end
    /// of the frame before touching animationState and skeleton.
    /// </summary>
    void OnEnable()
    {
        speedMove = 0;
        velocity = 0;
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 10;
        currentAnimation = 0;
        touchBarrier = false;
        isAttacking = false;
        coroutineParachute = StartCoroutine(ControlParachute());
    }
    /// <summary>
    /// Idles facing left for half a second, then switches to the parachute animation and lowers
    /// gravity from 10 to 3 for a slower drop.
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
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Layer 12 triggers only matter in the air, where they cancel the chute sequence whether
        // or not it has opened yet and switch to a fast fall.
        if (!enemyHealth.isTouchGround)
        {
            if (collision.gameObject.layer == 12)
            {
                if (coroutineParachute != null)
                {
                    StopCoroutine(coroutineParachute);
                }
                rgb.gravityScale = 12;
                if (currentAnimation != fallingHash)
                {
                    animationState.SetAnimation(0, falling, true);
                    currentAnimation = fallingHash;
                }
            }
        }
    }

    /// <summary>
    /// Only a collision with layer 14 or 10 ends the fall and marks landing; another body met on
    /// the way down is passed by.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!enemyHealth.isTouchGround)
        {
            if (collision.gameObject.layer != 10 && collision.gameObject.layer != 14)
            {
                return;
            }
            // A chute that has not opened yet stays shut once the enemy is down.
            if (coroutineParachute != null)
            {
                StopCoroutine(coroutineParachute);
            }
            rgb.gravityScale = 0;
            rgb.velocity = Vector2.zero;

            if (currentAnimation != idleHash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idleHash;
            }

            // Only FindPlayer uses this distance; FindPlayerWhenHigh compares against
            // maxDistanceAttack instead.
            distanceAttack = Random.Range(dataEnemyParachutistKnife.minDistanceAttack, dataEnemyParachutistKnife.maxDistanceAttack);
            // Layer 14 leads to a loop where the enemy only turns and attacks in place; layer 10
            // leads to the loop that also chases.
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
    /// <summary>
    /// Clears touchBarrier whether or not the enemy has landed.
    /// </summary>
    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 27)
        {
            touchBarrier = false;
        }
    }
    void Update()
    {
        if (!enemyHealth.isDead)
        {
            velocity = Mathf.Lerp(velocity, speedMove, 0.2f);
            // Vertical velocity is reset to 0 every frame, so the descent comes only from what
            // gravity adds between frames, which is why the gravityScale values 10, 3 and 12 set
            // how fast it drops.
            rgb.velocity = new Vector2(velocity, 0);
        }
        else
        {
            rgb.velocity = Vector2.zero;
        }
    }
    /// <summary>
    /// Stops the search, attack and chute coroutines and hides the knife box, which a stopped
    /// Attack can no longer turn off.
    /// </summary>
    void Dead()
    {
        CancelInvoke();
        StopAllCoroutines();
        boundingBox.SetActive(false);
    }
    IEnumerator FindPlayer()
    {
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutistKnife.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            distance = hitPlayer.point.x - myTransform.position.x;
            // The range test runs first and is strict; a distance of exactly plus or minus
            // distanceAttack matches none of the three branches, so speed, animation and facing
            // stay as the last pass left them.
            if (Mathf.Abs(distance) < distanceAttack)
            {
                speedMove = 0;
                if (currentAnimation != idleHash && !isAttacking)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idleHash;
                }
                if (Time.time - timePreviousAttack >= dataEnemyParachutistKnife.timeAttack)
                {
                    StartCoroutine(Attack());
                    timePreviousAttack = Time.time;
                }
                // A distance of 0 leaves the facing unchanged.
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
                speedMove = -dataEnemyParachutistKnife.startSpeed;
                skeleton.FlipX = true;
            }
            if (distance > distanceAttack && !touchBarrier)
            {
                if (currentAnimation != runHash && !isAttacking)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = runHash;
                }
                speedMove = dataEnemyParachutistKnife.startSpeed;
                skeleton.FlipX = false;
            }
        }
        else
        {
            if (currentAnimation != idleHash  && !isAttacking)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idleHash;
            }
            speedMove = 0;
        }
            // Each pass schedules the next as a new coroutine about every half second, until Dead
            // stops them.
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(FindPlayer());
    }
    /// <summary>
    /// Never changes speedMove, so the enemy stays where it landed; it only faces the player and
    /// attacks when within maxDistanceAttack and off cooldown, without the idle or run switching
    /// FindPlayer does.
    /// </summary>
    IEnumerator FindPlayerWhenHigh()
    {
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutistKnife.sizeBox, 0, Vector2.zero, 0, layerMask);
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
            if (Mathf.Abs(distance) < dataEnemyParachutistKnife.maxDistanceAttack && Time.time - timePreviousAttack >= dataEnemyParachutistKnife.timeAttack)
            {
                timePreviousAttack = Time.time;
                StartCoroutine(Attack());
            }
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayerWhenHigh());
    }
    /// <summary>
    /// The same sequence as the ground knife enemy: isAttacking blocks FindPlayer's animation
    /// changes, the knife box is on from 0.2 s until the attack clip completes, then idle resumes.
    /// </summary>
    public IEnumerator Attack()
    {
        isAttacking = true;
        if (currentAnimation != attackHash)
        {
            animationState.SetAnimation(0, attack, false);
            currentAnimation = attackHash;
        }
        yield return new WaitForSeconds(0.2f);
        boundingBox.SetActive(true);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        boundingBox.SetActive(false);
        if (currentAnimation != idleHash)
        {
            animationState.SetAnimation(0, idle, true);
            currentAnimation = idleHash;
        }
        isAttacking = false;
    }
}
