/*
 * Drives the player's Spine skeleton: switching the weapon skin between four gun indices, throwing
 * grenades through an animation event, and the sequences that run when the player touches a
 * "Victory" trigger. The sibling components (shoot, aim, movement, health, enemy-behind check,
 * animation control) are paused and resumed together through StopAllEventOfPlayer and
 * StartAllEventOfPlayer, which also toggle their enabled flags. The grenade count is saved in
 * PlayerPrefs under "totalBoom" and announced through static delegates. Start caches the Spine
 * state and subscribes AttackBoom, so the grenade and end-of-level paths depend on Start having
 * run.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public PlayerData dataPlayer;
    public SkeletonAnimation skeletonAnimation;
    [SpineSkin] public string skin_3pow;
    [SpineSkin] public string skin_ak;
    [SpineSkin] public string skin_laze;
    [SpineSkin] public string skin_rocket;
    [SpineAnimation] public string animAttackBoom;
    [SpineAnimation] public string idle;
    [SpineAnimation] public string run;
    [SpineEvent] public string eventAttackBoom;
    [SpineBone] public string stringBoneBoom;
    public GameObject gameObjectLaze, gameObjectEffectLaze;
    /// <summary>
    /// Weapon indices run from 1 to 4: 1 is the AK skin, 2 is 3pow, 3 is laze and 4 is rocket.
    /// nextGun is the requested gun, and ChangeGun applies it only when it differs from currentGun.
    /// </summary>
    [HideInInspector] public int currentGun, nextGun;
    public GameObject boom;
    public float forceAttackBoom;
    public PlayerHealth playerHealth;
    public PlayerControlAnimation playerControlAnimation;
    public PlayerShoot playerShoot;
    public PlayerTargetGun playerTargetGun;
    public PlayerMoverment playerMoverment;
    public PlayerCheckEnemyBack playerCheckEnemyBack;
    public Rigidbody2D rgb;
    /// <summary>
    /// Filled in Start from skeletonAnimation and used later by AttackBoom and the end-of-level
    /// coroutines.
    /// </summary>
    Spine.Bone boneBoom;
    Spine.AnimationState animationState;
    Spine.Skeleton skeleton;
    Vector3 positionSpawnBoom;
    public delegate void PlayerWin();
    /// <summary>
    /// These static delegates are shared by every instance, and each call site checks them for null
    /// before invoking.
    /// </summary>
    public static PlayerWin eventPlayerWin;
    public static PlayerWin eventCallBoss;
    public delegate void TotalBoomChange();
    public static TotalBoomChange eventTotalBoomChange;
    private void Awake()
    {
        // Adds 0.5 to gravityScale about once per frame until it reaches at least 5, so starting
        // from 0 it takes ten steps. If the scale already starts at 5 or more, nothing changes.
        StartCoroutine(AscendingGravity());
    }
    void Start()
    {
        // Both ints default to 0, so ChangeGun would see no difference and leave the skin alone.
        // Forcing nextGun to 1 makes the AK skin apply on the first frame.
        if(nextGun == 0)
        {
            nextGun = 1;
        }
        ChangeGun();
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneBoom = skeleton.FindBone(stringBoneBoom);
        // AttackBoom receives every event from this animation state and filters them by name
        // itself.
        animationState.Event += AttackBoom;
        // Seeds 5 grenades only on the first run; after that the saved count carries over between
        // sessions.
        if(!PlayerPrefs.HasKey("totalBoom"))
        {
            PlayerPrefs.SetInt("totalBoom", 5);
        }
    }

    IEnumerator AscendingGravity()
    {
        while(rgb.gravityScale < 5)
        {
            rgb.gravityScale += 0.5f;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Touching "Victory" either ends the level or, on a boss level, raises eventCallBoss and
        // pauses the player. The trigger is deactivated in both branches so it cannot fire twice.
        if(other.tag == "Victory")
        {
            if(!ControlCondition.boss)
            {
                GameController.gameEnd = true;
                EndGameWin();
            }
            else
            {
                if (eventCallBoss != null)
                {
                    eventCallBoss();
                }

                StartCoroutine(DelayCallBoss());
            }
            other.gameObject.SetActive(false);
        }
    }

    public void EndGameWin()
    {
        StartCoroutine(EndGameVictory());
    }

    /// <summary>
    /// Input stops at once. After 1 s the components are disabled, the body is halted and idle
    /// loops; after 3 more seconds eventPlayerWin fires, 4 s in all.
    /// </summary>
    IEnumerator EndGameVictory()
    {
        StopAllEventOfPlayer();
        yield return new WaitForSeconds(1f);
        playerControlAnimation.enabled = false;
        playerShoot.enabled = false;
        playerTargetGun.enabled = false;
        playerMoverment.enabled = false;
        playerHealth.enabled = false;
        playerCheckEnemyBack.enabled = false;
        rgb.velocity = Vector2.zero;
        animationState.SetAnimation(0, idle, true);
        gameObjectLaze.SetActive(false);
        yield return new WaitForSeconds(3f);
        if(eventPlayerWin != null)
        {
            eventPlayerWin();
        }
    }

    /// <summary>
    /// Timeline: the run animation is kept only while the player is moving and not jumping. At 1 s
    /// speed and velocity are zeroed, at 2 s the components are disabled and the laser is hidden,
    /// and at 7 s control returns. Unlike EndGameVictory, playerControlAnimation stays enabled
    /// here.
    /// </summary>
    IEnumerator DelayCallBoss()
    {
        StopAllEventOfPlayer();
        if (rgb.velocity.x != 0 && !playerControlAnimation.jumping)
        {
            animationState.SetAnimation(0, run, true);
        }

        yield return new WaitForSeconds(1f);

        playerMoverment.currentSpeed = 0f;
        rgb.velocity = Vector2.zero;

        yield return new WaitForSeconds(1f);

        playerShoot.enabled = false;
        playerTargetGun.enabled = false;
        playerMoverment.enabled = false;
        playerHealth.enabled = false;
        playerCheckEnemyBack.enabled = false;
        animationState.SetAnimation(0, idle, true);
        gameObjectLaze.SetActive(false);

        yield return new WaitForSeconds(5f);

        StartAllEventOfPlayer();
    }

    /// <summary>
    /// Enables five components and resubscribes four of them. playerControlAnimation only gets
    /// StartEvent; its enabled flag is left as it is.
    /// </summary>
    public void StartAllEventOfPlayer()
    {
        
        playerShoot.enabled = true;
        playerTargetGun.enabled = true;
        playerMoverment.enabled = true;
        playerHealth.enabled = true;
        playerCheckEnemyBack.enabled = true;
        playerControlAnimation.StartEvent();
        playerShoot.StartEvent();
        playerTargetGun.StartEvent();
        playerMoverment.StartEvent();
        // StopAllEventOfPlayer stopped the mover's coroutines, so the Move loop has to be
        // restarted here, on the mover, so that the next stop ends it again.
        playerMoverment.StartCoroutine(playerMoverment.Move());
    }

    /// <summary>
    /// Unsubscribes the components but leaves their enabled flags alone. Stopping the mover's
    /// coroutines ends its self-restarting Move chain.
    /// </summary>
    public void StopAllEventOfPlayer()
    {
        playerControlAnimation.StopEvent();
        playerShoot.StopEvent();
        playerTargetGun.StopEvent();
        playerMoverment.StopEvent();
        if (playerMoverment)
        {
            playerMoverment.StopAllCoroutines();
        }
    }

    /// <summary>
    /// Cycles 1→2→3→4→1. For the new gun, percentBullet becomes the remaining ammo over the saved
    /// maximum, which falls back to dataPlayer; for example 30 laser shots left out of 60 gives
    /// 0.5. Going to gun 1 leaves percentBullet unchanged, and an index outside 1–4 leaves nextGun
    /// as it is.
    /// </summary>
    public void NextGun()
    {
        switch (currentGun)
        {
            case 1:
                nextGun = 2;
                playerShoot.percentBullet = (float)playerShoot.capacity3Pow / PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow);
                break;
            case 2:
                nextGun = 3;
                playerShoot.percentBullet = (float)playerShoot.capacityLaze / PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze);
                break;
            case 3:
                nextGun = 4;
                playerShoot.percentBullet = (float)playerShoot.capacityRocket / PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket);
                break;
            case 4:
                nextGun = 1;
                break;
        }
        ChangeGun();
    }

    /// <summary>
    /// Cycles in reverse, 1→4→3→2→1, with the same percentBullet rule; going to gun 1 again leaves
    /// it unchanged.
    /// </summary>
    public void PreviousGun()
    {
        switch (currentGun)
        {
            case 1:
                nextGun = 4;
                playerShoot.percentBullet = (float)playerShoot.capacityRocket / PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket);
                break;
            case 2:
                nextGun = 1;
                break;
            case 3:
                nextGun = 2;
                playerShoot.percentBullet = (float)playerShoot.capacity3Pow / PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow);
                break;
            case 4:
                nextGun = 3;
                playerShoot.percentBullet = (float)playerShoot.capacityLaze / PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze);
                break;
        }
        ChangeGun();
    }

    /// <summary>
    /// SetSlotsToSetupPose resets slot attachments so the new skin's attachments actually show.
    /// Every gun except 3 switches the laser off; an index outside 1–4 updates currentGun without
    /// changing the skin.
    /// </summary>
    public void ChangeGun()
    {
        if(nextGun != currentGun)
        {
            currentGun = nextGun;
            switch (currentGun)
            {
                case 1:
                    skeletonAnimation.Skeleton.SetSkin(skin_ak);
                    skeletonAnimation.Skeleton.SetSlotsToSetupPose();
                    playerShoot.OffGameObjectLaze();
                    break;
                case 2:
                    skeletonAnimation.Skeleton.SetSkin(skin_3pow);
                    skeletonAnimation.Skeleton.SetSlotsToSetupPose();
                    playerShoot.OffGameObjectLaze();
                    break;
                case 3:
                    skeletonAnimation.Skeleton.SetSkin(skin_laze);
                    skeletonAnimation.Skeleton.SetSlotsToSetupPose();
                    break;
                case 4:
                    skeletonAnimation.Skeleton.SetSkin(skin_rocket);
                    skeletonAnimation.Skeleton.SetSlotsToSetupPose();
                    playerShoot.OffGameObjectLaze();
                    break;
            }
        }
    }

    /// <summary>
    /// Does nothing when no grenades are saved. The throw plays on track 2 with no mixing, and
    /// track 1 is queued to fade to empty (0.5 s mix after a 0.1 s delay). The count is
    /// decremented, listeners are notified and the grenade counter is bumped; the grenade itself
    /// spawns later, in AttackBoom.
    /// </summary>
    public void AttackBoom_Animation()
    {
        if(PlayerPrefs.GetInt("totalBoom") > 0)
        {
            Spine.TrackEntry trackAttackBoom =  animationState.SetAnimation(2, animAttackBoom, false);
            trackAttackBoom.AttachmentThreshold = 0.5f;
            trackAttackBoom.MixDuration = 0;
            Spine.TrackEntry trackEmpty =  animationState.AddEmptyAnimation(1, 0.5f, 0.1f);
            trackEmpty.AttachmentThreshold = 1f;
            PlayerPrefs.SetInt("totalBoom", PlayerPrefs.GetInt("totalBoom") - 1);
            if(eventTotalBoomChange != null)
            {
                eventTotalBoomChange();
            }
            GameController.useGrenade++;
        }
    }

    void AttackBoom(Spine.TrackEntry entry, Spine.Event e)
    {
        if(e.Data.name == eventAttackBoom)
        {
            // The bone position is in skeleton space, so it is converted through the skeleton's
            // transform into world space.
            positionSpawnBoom = skeletonAnimation.transform.TransformPoint(new Vector3(boneBoom.WorldX, boneBoom.WorldY, 0));
            GameObject BOOM = ObjectPool.instance.GetObjectForType(boom.name, false, positionSpawnBoom, Vector3.zero);
            // The throw leans up and forward: with forceAttackBoom 200 the force is (200,200), or
            // (-200,200) when the skeleton is flipped.
            if (!skeleton.FlipX)
            {
                BOOM.GetComponent<Rigidbody2D>().AddForce(Vector2.one * forceAttackBoom);
            }
            else
            {
                BOOM.GetComponent<Rigidbody2D>().AddForce(new Vector2(-1,1) * forceAttackBoom);
            }
        }   
    }
}
