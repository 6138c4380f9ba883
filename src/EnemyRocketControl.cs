/*
 * Controls a stationary rocket enemy that falls under gravity 5 until its first contact with layer
 * 10 or 14, then freezes in place and starts two loops. FindPlayer turns it toward the player
 * every 0.5 s. Attack launches a pooled bullet in the facing direction every timeAttack seconds
 * while the enemy is visible. Death stops both loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class EnemyRocketControl : MonoBehaviour
{
    public EnemyData dataEnemyRocket;
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;


    [SpineAnimation]
    public string idle;
    [SpineAnimation]
    public string attack;

    [SpineBone]
    public string stringBoneEffect;
    public Transform myTransform;
    public LayerMask layerMask;
    public Rigidbody2D rgb;
    public LayerMask layerMaskEnemy;
    public GameObject bullet;

    Bone boneEffect;

    Spine.AnimationState animationState;
    Skeleton skeleton;
    RaycastHit2D hitPlayer;
    bool inScene;

    Vector3 position;
    Vector3 rotation;


    bool touchGround;
    private void OnEnable()
    {
        rgb.velocity = Vector2.zero;
        rgb.gravityScale = 5;
        touchGround = false;
    }
    void Start()
    {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneEffect = skeleton.FindBone(stringBoneEffect);
        enemyHealth.eventEnemyDead += Dead;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // touchGround makes landing happen once, and OnEnable clears it so a re-enabled enemy
        // lands again.
        if (!touchGround)
        {
            if (collision.gameObject.layer == 10 || collision.gameObject.layer == 14)
            {
                // With gravity and velocity zeroed and no movement code, the enemy stays where it
                // landed.
                rgb.gravityScale = 0;
                rgb.velocity = Vector2.zero;
                animationState.SetAnimation(0, idle, true);

                StartCoroutine(FindPlayer());
                StartCoroutine(Attack());
                touchGround = true;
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
        hitPlayer = Physics2D.BoxCast(myTransform.position, dataEnemyRocket.sizeBox, 0, Vector2.zero, 0, layerMask);
        if (hitPlayer)
        {
            // A player at exactly the enemy's x counts as being to the right, so FlipX becomes
            // false.
            if (hitPlayer.point.x < myTransform.position.x)
            {
                skeleton.FlipX = true;
            }
            else
            {
                skeleton.FlipX = false;
            }
        }

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FindPlayer());
    }
    IEnumerator Attack()
    {
        // Off screen no shot is fired, but the timer still restarts.
        if (inScene)
        {
            TrackEntry trackAttack = animationState.SetAnimation(1, attack, false);
            trackAttack.AttachmentThreshold = 1;
            trackAttack.MixDuration = 0;

            TrackEntry trackEmty = animationState.AddEmptyAnimation(1, 0.5f, 0.1f);
            trackEmty.AttachmentThreshold = 1;


            position = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
            // FlipX true means facing left and gives a 90° rotation; otherwise the rotation is
            // -90°.
            if (skeleton.FlipX)
            {
                rotation = new Vector3(0, 0, 90);
            }
            else
            {
                rotation = new Vector3(0, 0, -90);
            }
            
            ObjectPool.instance.GetObjectForType(bullet.name, false, position, rotation);
        }
        yield return new WaitForSeconds(dataEnemyRocket.timeAttack);
        StartCoroutine(Attack());
    }
}
