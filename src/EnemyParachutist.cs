/*
 * Controls a parachuting enemy that shoots. It falls with gravity 10, idles for half a second,
 * then drops on the parachute animation at gravity 3, and a layer 12 trigger before landing
 * switches it to a fast fall at gravity 12. Landing on layer 10 or 14 sets isTouchGround on
 * EnemyHealth and starts FindPlayer, which chases and attacks, or FindPlayerWhenHigh, which only
 * turns and attacks in place, each re-running every half second. Attack spawns a pooled bullet at
 * a Spine bone, but only while inScene, which the renderer visibility callbacks keep up to date.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;

public class EnemyParachutist : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;
    public EnemyData dataEnemyParachutist;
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
    /// <summary>
    /// Bone name resolved to boneEffect in Start; the bone's position is where bullets spawn.
    /// </summary>
    [SpineBone]
    public string strBoneEffect;
    public Transform myTransform;
    public LayerMask layerMask;
    public Rigidbody2D rgb;
    public BoxCollider2D boxCollider;
    public GameObject bulletEnemy;
    float speedMove;
    RaycastHit2D hitPlayer;
    float distance;
    Vector3 positionSpawnBoom;
    /// <summary>
    /// Set by the visibility callbacks and false until the first OnBecameVisible; Attack does
    /// nothing while it is false.
    /// </summary>
    bool inScene;
    float velocity;
    int currentAnimation;
    bool touchBarrier;
    float timePreviousAttack;
    bool isAttacking;
    Vector3 position, rotation;
    Spine.Bone boneEffect;
    Spine.AnimationState animationState;
    Spine.Skeleton skeleton;
    Coroutine coroutineParachute;

    void OnEnable()
    {
        speedMove = 0;
        velocity = 0;
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 10;
        currentAnimation = 0;
        touchBarrier = false;
        isAttacking = false;
        // On the first enable Start has not run yet, so ControlParachute waits for the end of the
        // frame before using animationState and skeleton.
        coroutineParachute = StartCoroutine(ControlParachute());
    }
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
        animationState= skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        // FindBone needs the cached skeleton, so it must follow that assignment.
        boneEffect = skeleton.FindBone(strBoneEffect);
        attackHash= Animator.StringToHash(attack);
        fallingHash = Animator.StringToHash(falling);
        idleHash = Animator.StringToHash(idle);
        parachuteHash = Animator.StringToHash(parachute);
        runHash = Animator.StringToHash(run);
        enemyHealth.eventEnemyDead += Dead;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!enemyHealth.isTouchGround)
        {
            if (collision.gameObject.layer == 12)
            {
                if (coroutineParachute != null)
                {
                    StopCoroutine(coroutineParachute);
                }
                // A faster fall than both the initial 10 and the chute's 3.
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
    /// Only a collision with layer 14 or 10 stops the fall, sets isTouchGround and starts a search
    /// loop; another body met on the way down is passed by.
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
            
            // Used only by FindPlayer; FindPlayerWhenHigh uses maxDistanceAttack.
            distanceAttack = Random.Range(dataEnemyParachutist.minDistanceAttack, dataEnemyParachutist.maxDistanceAttack);
            // Layer 14 leads to the stationary loop and layer 10 to the chasing one; both set
            // isTouchGround, so this block runs only once.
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
    void OnCollisionExit2D(Collision2D collision)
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
            velocity = Mathf.Lerp(velocity, speedMove, 0.2f);
            // Vertical velocity is zeroed each frame, so the drop speed comes from gravity added
            // between frames and the gravityScale values set it; after landing gravity is 0 and
            // only horizontal motion remains.
            rgb.velocity = new Vector2(velocity, 0);
        }
        else
        {
            rgb.velocity = Vector2.zero;
        }
    }
    /// <summary>
    /// Stops the search loops, the chute sequence and any attack in progress.
    /// </summary>
    void Dead()
    {
        StopAllCoroutines();
    }
    IEnumerator FindPlayer()
    {
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutist.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            distance = hitPlayer.point.x - myTransform.position.x;
            // A distance of exactly plus or minus distanceAttack matches no branch, so speed,
            // animation and facing stay as before. With distanceAttack 3, a distance of 2 stops
            // and shoots, 4 runs right, and -4 runs left.
            if (Mathf.Abs(distance) < distanceAttack)
            {
                speedMove = 0;
              
                if (currentAnimation != idleHash && !isAttacking)
                {
                    animationState.SetAnimation(0, idle, true);
                    currentAnimation = idleHash;
                }
                // timePreviousAttack is reset even when Attack returns at once because inScene is
                // false, so after the enemy comes into view the first shot can wait up to
                // timeAttack.
                if (Time.time - timePreviousAttack >= dataEnemyParachutist.timeAttack)
                {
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
                speedMove = -dataEnemyParachutist.startSpeed;
                skeleton.FlipX = true;
            }
            if (distance > distanceAttack && !touchBarrier)
            {
                if (currentAnimation != runHash && !isAttacking)
                {
                    animationState.SetAnimation(0, run, true);
                    currentAnimation = runHash;
                }
                speedMove = dataEnemyParachutist.startSpeed;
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
        // Each pass starts the next as a new coroutine roughly every half second.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayer());
    }
    /// <summary>
    /// Leaves speedMove alone, so the enemy stays put; it faces the player and shoots when within
    /// maxDistanceAttack and off cooldown.
    /// </summary>
    IEnumerator FindPlayerWhenHigh()
    {
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyParachutist.sizeBox, 0, Vector2.zero, 0, layerMask);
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
            if (Mathf.Abs(distance) < dataEnemyParachutist.maxDistanceAttack && Time.time - timePreviousAttack >= dataEnemyParachutist.timeAttack)
            {
                timePreviousAttack = Time.time;
                StartCoroutine(Attack());
            }
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayerWhenHigh());
    }
    /// <summary>
    /// Lasts about one second: the attack clip is set without the currentAnimation check, so it
    /// restarts from the beginning, the bullet appears 0.3 s in, and idle returns 0.7 s later with
    /// isAttacking cleared.
    /// </summary>
    public IEnumerator Attack()
    {
        if (inScene)
        {
            isAttacking = true;
            animationState.SetAnimation(0, attack, false);
            currentAnimation = attackHash;
            // Bone world coordinates are in the skeleton's local space, so TransformPoint turns
            // them into a scene position; it is taken before the wait, so the bullet spawns where
            // the bone was when the attack began.
            position = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
            // FlipX true means facing left, giving a z rotation of 90; facing right gives -90.
            if (skeleton.FlipX)
            {
                rotation = new Vector3(0, 0, 90);
            }
            else
            {
                rotation = new Vector3(0, 0, -90);
            }
            yield return new WaitForSeconds(0.3f);
            GameObject objectBullet = ObjectPool.instance.GetObjectForType(bulletEnemy.name, false, position, rotation);
            // The damage is written after the bullet is taken from the pool, so each reused bullet
            // carries this enemy's damage.
            objectBullet.GetComponent<BulletEnemyControl>().damge = dataEnemyParachutist.damage;
            yield return new WaitForSeconds(0.7f);
            if (currentAnimation != idleHash)
            {
                animationState.SetAnimation(0, idle, true);
                currentAnimation = idleHash;
            }
            isAttacking = false;
        }
    }
}
