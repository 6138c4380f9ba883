/*
 * Controls a flying enemy that heads for a random point high on the screen, then hovers, fires
 * five bullets at the player and picks a new point. Each time the object is enabled, OnEnable
 * finds the player, chooses the first target and starts Action. Update moves toward target while
 * isMove is set, and Action clears isMove for each shooting phase and sets it again afterwards.
 * The health component's death event stops Action.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.EventSystems;
public class EnemyInsectControl : MonoBehaviour
{
    public EnemyData dataEnemyInsect;
    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    public string idle;
    [SpineAnimation]
    public string attack;
    [SpineAnimation]
    public string fly;
    [SpineBone]
    public string stringBoneEffect;
    public EnemyHealth enemyHealth;
    public Transform myTransform;

    private Spine.AnimationState animationState;
    private Skeleton skeleton;
    private Transform posLeft;
    private Transform posRight;
    private bool inScene;
    private bool left;
    private bool right;
    private Bone boneEffect;
    private Vector3 posSpawnBullet;
    private Quaternion rota;
    private GameObject player;
    private float distanceX;
    private float distanceY;
    private Vector3 posTargetOnScreen;
    private Vector3 target;
    private int rotationZ;
    private int idle_Hash;
    private int fly_Hash;
    private int current_Hash;
    private bool isMove;

    private void OnEnable()
    {
        current_Hash = 0;
        isMove = true;
        // The player is found only here, so an enemy that was enabled with no player present keeps
        // waiting in Action.
        player = GameObject.FindGameObjectWithTag("Player");
        // Screen pixels with x in [100, width-100] and y in [400, height-20]; on a 1920x1080
        // screen that is x 100–1820 and y 400–1060. z = 10 is the distance in front of the camera
        // that ScreenToWorldPoint uses.
        posTargetOnScreen = new Vector3(Random.Range(100f, Screen.width - 100f), Random.Range(400f, Screen.height - 20f), 10);
        target = Camera.main.ScreenToWorldPoint(posTargetOnScreen);
        StartCoroutine(Action());
    }

    // Use this for initialization
    void Start()
    {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneEffect = skeleton.FindBone(stringBoneEffect);
        enemyHealth.eventEnemyDead += Dead;
        idle_Hash = Animator.StringToHash(idle);
        fly_Hash = Animator.StringToHash(fly);
    }

    void Update()
    {
        if (isMove)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, dataEnemyInsect.startSpeed * Time.deltaTime);
        }
    }

    void Dead()
    {
        StopAllCoroutines();
    }

    IEnumerator Action()
    {
        // On the first enable, Start hasn't yet assigned animationState when OnEnable runs. This
        // wait comes before its first use.
        yield return new WaitForSeconds(0.2f);
        if (current_Hash != fly_Hash)
        {
            animationState.SetAnimation(0, fly, true);
            current_Hash = fly_Hash;
        }
        // The enemy flies for 4 s before its first attack, whether or not it has reached target.
        yield return new WaitForSeconds(4);
        while (!enemyHealth.isDead)
        {
            if (player)
            {
                isMove = false;
                if (current_Hash != idle_Hash)
                {
                    animationState.SetAnimation(0, idle, true);
                    current_Hash = idle_Hash;
                }
                // A positive value means the player is to the left. The enemy then faces left and
                // bullets spawn at 135°, otherwise -135°.
                distanceX = transform.position.x - player.transform.position.x;
                if(distanceX >= 0)
                {
                    skeleton.FlipX = false;
                    rotationZ = 135;
                }
                else
                {
                    skeleton.FlipX = true;
                    rotationZ = -135;
                }
                distanceY = transform.position.y - player.transform.position.y;
                posSpawnBullet = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
                // Aim vector from a point 0.5 below the player to the muzzle. Only the z and w
                // parts of the look rotation are kept.
                Vector3 distance = new Vector3(posSpawnBullet.x - player.transform.position.x, posSpawnBullet.y - player.transform.position.y - 0.5f, 0);
                rota = Quaternion.LookRotation(distance, Vector3.forward);
                rota.x = 0;
                rota.y = 0;
                for (int i = 0; i < 5; i++)
                {
                    TrackEntry track_attack = animationState.SetAnimation(2, attack, false);
                    track_attack.AttachmentThreshold = 0.3f;
                    track_attack.MixDuration = 0f;
                    TrackEntry empty_animation = animationState.AddEmptyAnimation(1, 0.3f, 0.1f);
                    empty_animation.AttachmentThreshold = 0.3f;
                    GameObject bulletObject = ObjectPool.instance.GetObjectForType("BulletEnemyInsect", false, posSpawnBullet, new Vector3(0, 0, rotationZ));
                    // The aimed rotation replaces the fixed ±135° only when the player is more
                    // than 2 units to the side and more than 1 unit below.
                    if (Mathf.Abs(distanceX) > 2 && distanceY > 1)
                    {
                        bulletObject.transform.rotation = rota;
                    }
                    // Each shot waits for the track 2 attack clip to finish, so the fire rate
                    // follows that clip's length.
                    yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(2));
                }
                posTargetOnScreen = new Vector3(Random.Range(100f, Screen.width - 100f), Random.Range(400f, Screen.height - 20f), 10);
                target = Camera.main.ScreenToWorldPoint(posTargetOnScreen);
                // The enemy faces the new target before it starts moving.
                distanceX = transform.position.x - target.x;
                if (distanceX >= 0)
                {
                    skeleton.FlipX = false;
                }
                else
                {
                    skeleton.FlipX = true;
                }
                isMove = true;
                if (current_Hash != fly_Hash)
                {
                    animationState.SetAnimation(0, fly, true);
                    current_Hash = fly_Hash;
                }
                // The next attack comes after timeAttack seconds, whether or not the enemy has
                // arrived.
                yield return new WaitForSeconds(dataEnemyInsect.timeAttack);
            }
            else
            {
                yield return null;
            }
        }
    }
}
