/*
 * Drives a ground enemy that falls until it lands, then checks every half second for the player
 * inside a box around itself and either walks toward the player or shoots. Start caches the Spine
 * animation state, the muzzle bone and the animation hashes, and subscribes Dead to the health
 * death event. The first landing picks which scanning coroutine runs. That coroutine sets
 * speedMove, which Update eases the rigidbody toward, and starts Attack when the cooldown allows.
 * currentAnimation holds the hash of the animation last set so idle and run are set only when they
 * change, and isAttacking keeps scanning from replacing the attack clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;
public class EnemyShotGun : MonoBehaviour {
    public EnemyData dataEnemyShotGun;
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;

    /// <summary>
    /// Rolled on each landing between minDistanceAttack and maxDistanceAttack. Inside this
    /// horizontal distance the enemy stops and shoots, and beyond it the enemy walks.
    /// </summary>
    private float distanceAttack;

    [SpineAnimation]
    public string idle;
    private int idle_Hash;
    [SpineAnimation]
    public string run;
    private int run_Hash;
    [SpineAnimation]
    public string attack;
    private int attack_Hash;
    [SpineBone]
    public string stringBoneEffect;

    public Transform myTransform;
    public LayerMask layerMask;
    public Rigidbody2D rgb;
    public BoxCollider2D boxCollider;
    public GameObject bulletEnemy;

    private Bone boneEffect;
    private float speedMove;
    private Spine.AnimationState animationState;
    private Spine.Skeleton skeleton;
    private RaycastHit2D hitPlayer;
    private float distance;
    private Vector3 positionSpawnBoom;
    private bool inScene;
    private float velocity;
    private bool touchGround;
    private int currentAnimation;
    private bool touchBarrier;
    /// <summary>
    /// OnEnable does not reset this, so the attack cooldown carries over when the object is enabled
    /// again.
    /// </summary>
    private float timePreviousAttack;
    private bool isAttacking;

    private Vector3 position;
    private Vector3 rotation;

    /// <summary>
    /// Restores the falling state on every enable, so gravity pulls the enemy down until
    /// OnCollisionEnter2D lands it. Clearing touchGround lets that landing start scanning again.
    /// </summary>
    private void OnEnable () {
        //reset
        speedMove = 0;
        velocity = 0;
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 5;
        touchGround = false;
        currentAnimation = 0;
        touchBarrier = false;
        isAttacking = false;
    }

    private void Start () {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneEffect = skeleton.FindBone(stringBoneEffect);
        enemyHealth.eventEnemyDead += Dead;
        idle_Hash = Animator.StringToHash(idle);
        run_Hash = Animator.StringToHash(run);
        attack_Hash = Animator.StringToHash(attack);
    }

    void OnCollisionEnter2D (Collision2D collision) {
        // Only the first contact with ground, layer 10 or 14, counts as landing; another body met
        // on the way down is passed by. Gravity is turned off so the body stays at that height.
        if (!touchGround) {
            if (collision.gameObject.layer != 10 && collision.gameObject.layer != 14) {
                return;
            }
            //reset
            rgb.gravityScale = 0;
            rgb.velocity = Vector2.zero;
            if (currentAnimation != idle_Hash) {
                animationState.SetAnimation (0, idle, true);
                currentAnimation = idle_Hash;
            }
            distanceAttack = Random.Range (dataEnemyShotGun.minDistanceAttack, dataEnemyShotGun.maxDistanceAttack);
            // Landing on layer 14 starts scanning that only turns and shoots. Landing on layer 10
            // starts scanning that can also walk.
            if (collision.gameObject.layer == 14) {
                StartCoroutine (FindPlayerWhenHigh ());
            }
            if (collision.gameObject.layer == 10) {
                StartCoroutine (FindPlayer ());
            }
            touchGround = true;
        } else if (collision.gameObject.layer == 27) {
            speedMove = 0;
            touchBarrier = true;
            if (currentAnimation != idle_Hash) {
                animationState.SetAnimation (0, idle, true);
                currentAnimation = idle_Hash;
            }
        }
    }

    private void OnCollisionExit2D (Collision2D collision) {
        if (collision.gameObject.layer == 27) {
            touchBarrier = false;
        }
    }

    private void OnBecameInvisible () {
        inScene = false;
    }

    private void OnBecameVisible () {
        inScene = true;
    }
    private void Update () {
        if (!enemyHealth.isDead) {
            // Eases horizontal speed by 20% of the gap each frame and keeps vertical velocity. For
            // example, starting from 0 toward 4, the speed goes 0.8, 1.44, 1.95 and so on.
            velocity = Mathf.Lerp (velocity, speedMove, 0.2f);
            rgb.velocity = new Vector2 (velocity, rgb.velocity.y);
        } else {
            rgb.velocity = Vector2.zero;
        }
    }

    private void Dead () {
        StopAllCoroutines ();
    }

    IEnumerator FindPlayer () {
        // With a zero direction and zero distance, the cast works as an overlap test of sizeBox
        // centred on the enemy. The hit point's x minus the enemy's x is a signed offset, negative
        // when the player is to the left.
        hitPlayer = Physics2D.BoxCast (myTransform.position, dataEnemyShotGun.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer) {
            distance = hitPlayer.point.x - myTransform.position.x;
            if (Mathf.Abs (distance) < distanceAttack) {
                speedMove = 0f;
                if (currentAnimation != idle_Hash && !isAttacking) {
                    animationState.SetAnimation (0, idle, true);
                    currentAnimation = idle_Hash;
                }
                if (Time.time - timePreviousAttack >= dataEnemyShotGun.timeAttack) {
                    StartCoroutine (Attack ());
                    timePreviousAttack = Time.time;
                }
                if (distance < 0) {
                    skeleton.FlipX = true;
                }
                if (distance > 0) {
                    skeleton.FlipX = false;
                }
            }

            // For example, with distanceAttack 3, a distance of -5 sets speedMove to -startSpeed
            // and faces left, and a distance of 2 stops and attacks.
            if (distance < -distanceAttack && !touchBarrier) {
                if (currentAnimation != run_Hash && !isAttacking) {
                    animationState.SetAnimation (0, run, true);
                    currentAnimation = run_Hash;
                }
                speedMove = -dataEnemyShotGun.startSpeed;
                skeleton.FlipX = true;
            }

            if (distance > distanceAttack && !touchBarrier) {
                if (currentAnimation != run_Hash && !isAttacking) {
                    animationState.SetAnimation (0, run, true);
                    currentAnimation = run_Hash;
                }
                speedMove = dataEnemyShotGun.startSpeed;
                skeleton.FlipX = false;
            }

        } else {
            if (currentAnimation != idle_Hash && !isAttacking) {
                animationState.SetAnimation (0, idle, true);
                currentAnimation = idle_Hash;
            }
            speedMove = 0f;
        }

        // Instead of looping, it reschedules itself by starting a new coroutine every 0.5 s, and
        // StopAllCoroutines in Dead ends the chain.
        yield return new WaitForSeconds (0.5f);
        StartCoroutine (FindPlayer ());
    }

    IEnumerator FindPlayerWhenHigh () {
        hitPlayer = Physics2D.BoxCast (myTransform.position, dataEnemyShotGun.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer) {
            distance = hitPlayer.point.x - myTransform.position.x;
            if (distance < 0) {
                skeleton.FlipX = true;
            }
            if (distance > 0) {
                skeleton.FlipX = false;
            }
            // Compares against maxDistanceAttack rather than the rolled distanceAttack, and never
            // sets speedMove, so the enemy stays where it landed.
            if ((Mathf.Abs (distance) < dataEnemyShotGun.maxDistanceAttack) && Time.time - timePreviousAttack >= dataEnemyShotGun.timeAttack) {
                timePreviousAttack = Time.time;
                StartCoroutine (Attack ());
            }
        }

        yield return new WaitForSeconds (0.5f);
        StartCoroutine (FindPlayerWhenHigh ());
    }

    public IEnumerator Attack () {
        // Does nothing while the renderer is not visible to any camera, though the caller has
        // still stamped timePreviousAttack.
        if (inScene) {
            isAttacking = true;
            animationState.SetAnimation (0, attack, false);
            currentAnimation = attack_Hash;
            // The muzzle is read from the bone before the 0.3 s wait and turned into world space,
            // so the bullet appears where the bone was when the attack began. Rotation is ±90°
            // around z, depending on facing.
            position = skeletonAnimation.transform.TransformPoint (new Vector3 (boneEffect.WorldX, boneEffect.WorldY, 0));
            if (skeleton.FlipX) {
                rotation = new Vector3 (0, 0, 90f);
            } else {
                rotation = new Vector3 (0, 0, -90f);
            }
            yield return new WaitForSeconds (0.3f);
            // The bullet is taken from the pool by the prefab's name and given this enemy's
            // damage.
            var objectBullet = ObjectPool.instance.GetObjectForType (bulletEnemy.name, false, position, rotation);
            objectBullet.GetComponent<BulletEnemyControl> ().damge = dataEnemyShotGun.damage;
            // One second after the attack starts, the enemy returns to idle and clears
            // isAttacking, so scanning may change animations again.
            yield return new WaitForSeconds (0.7f);
            if (currentAnimation != idle_Hash) {
                animationState.SetAnimation (0, idle, true);
                currentAnimation = idle_Hash;
            }
            isAttacking = false;
        }
    }
}
