/*
 * Bends three skeleton bones to aim the gun level, diagonally up or straight up, driven by
 * joystick events. Each direction handler eases the target rotations from their last value toward
 * a fixed pose, adding 0.08 to the Lerp progress per event call. The ease restarts when the
 * direction changes, while the release handler goes straight to the level pose. RotateTarget,
 * hooked to the skeleton's UpdateLocal, writes the targets into the bones so they replace the
 * animated rotation each frame while the player is alive.
 */
using Spine.Unity;
using Spine;
using UnityEngine;

public class PlayerTargetGun : MonoBehaviour
{
    public SkeletonAnimation skeletonAnimation;

    [SpineBone] public string boneName_Bung;
    [SpineBone] public string boneName_Hand;
    [SpineBone] public string boneName_Head;

    private float timePreviousShoot;
    public float timeBetweenShoot = 0.25f;
    
    public PlayerHealth playerHealth;
    
    private Skeleton skeleton;
    private Bone bone_Bung;
    private Bone bone_Hand;
    private Bone bone_Head;

    /// <summary>
    /// Where each ease starts. Copied from the targets when the direction changes, so easing
    /// continues from wherever the bones were.
    /// </summary>
    private float currentRotationBoneBung = 90;
    private float currentRotationBoneHand = 165;
    private float currentRotationBoneHead = 287;

    /// <summary>
    /// Rotations written into the bones every frame. They start at the level pose of 90, 165 and
    /// 287.
    /// </summary>
    private float targetRotationBoneBung = 90;
    private float targetRotationBoneHand = 165;
    private float targetRotationBoneHead = 287;

    /// <summary>
    /// h is the last eased direction (3, 2 or 12, or 0 after release), and t is the Lerp progress
    /// from 0 to 1.
    /// </summary>
    private int h;
    private float t;

    private void Start()
    {
        skeleton = skeletonAnimation.Skeleton;

        bone_Bung = skeleton.FindBone(boneName_Bung);
        bone_Hand = skeleton.FindBone(boneName_Hand);
        bone_Head = skeleton.FindBone(boneName_Head);

        // Joystick events only change the target values; the bones are set later in RotateTarget.
        StartEvent();
        //cac muc tieu tra ve co the la 10 2 , 12 2, 12 3
        skeletonAnimation.UpdateLocal += RotateTarget;
    }
    
    /// <summary>
    /// Only three poses exist: 9h, 4h, 6h and 8h reuse the level pose, and 10h reuses the 2h pose.
    /// Each extra call adds duplicate handlers.
    /// </summary>
    public void StartEvent()
    {
        EventJoyStick.eventCorner3h += Target3h;
        EventJoyStick.eventCorner2h += Target2h;
        EventJoyStick.eventCorner12h += Target12h;
        EventJoyStick.eventCorner9h += Target3h;
        EventJoyStick.eventCorner10h += Target2h;
        EventJoyStick.eventCorner4h += Target3h;
        EventJoyStick.eventCorner6h += Target3h;
        EventJoyStick.eventCorner8h += Target3h;
        EventJoyStick.eventMoveEnd += TargetMoveEnd;
    }

    public void StopEvent()
    {
        EventJoyStick.eventCorner3h -= Target3h;
        EventJoyStick.eventCorner2h -= Target2h;
        EventJoyStick.eventCorner12h -= Target12h;
        EventJoyStick.eventCorner9h -= Target3h;
        EventJoyStick.eventCorner10h -= Target2h;
        EventJoyStick.eventCorner4h -= Target3h;
        EventJoyStick.eventCorner6h -= Target3h;
        EventJoyStick.eventCorner8h -= Target3h;
        EventJoyStick.eventMoveEnd -= TargetMoveEnd;
    }
    
    private void Target3h()
    {
        // A new direction restarts the ease from the current targets, so switching midway
        // continues from there instead of jumping.
        if (h != 3)
        {
            h = 3;
            t = 0;

            currentRotationBoneBung = targetRotationBoneBung;
            currentRotationBoneHand = targetRotationBoneHand;
            currentRotationBoneHead = targetRotationBoneHead;
        }
        if (t < 1)
        {
            // t grows per event call rather than per second, so the ease speed follows how often
            // the joystick event fires. After 13 calls t passes 1 and the pose holds.
            t += 0.08f;
            targetRotationBoneBung = Mathf.Lerp(currentRotationBoneBung, 90f, t);
            targetRotationBoneHand = Mathf.Lerp(currentRotationBoneHand, 165f, t);
            targetRotationBoneHead = Mathf.Lerp(currentRotationBoneHead, 287f, t);
        }
    }
        
    private void Target2h()
    {
        if (h != 2)
        {
            h = 2;
            t = 0;

            currentRotationBoneBung = targetRotationBoneBung;
            currentRotationBoneHand = targetRotationBoneHand;
            currentRotationBoneHead = targetRotationBoneHead;
        }
        if (t < 1)
        {
            t += 0.08f;
            // From the level pose, 5 calls give t = 0.4 and Bung = 90 + (96 - 90) * 0.4 = 92.4.
            targetRotationBoneBung = Mathf.Lerp(currentRotationBoneBung, 96f, t);
            targetRotationBoneHand = Mathf.Lerp(currentRotationBoneHand, 198f, t);
            targetRotationBoneHead = Mathf.Lerp(currentRotationBoneHead, 294f, t);
        }
    }

    private void Target12h()
    {
        if (h != 12)
        {
            h = 12;
            t = 0;

            currentRotationBoneBung = targetRotationBoneBung;
            currentRotationBoneHand = targetRotationBoneHand;
            currentRotationBoneHead = targetRotationBoneHead;
        }
        if (t < 1)
        {
            t += 0.08f;

            // The 12h pose has the largest bend, for example the hand moving from 165 to 247.
            targetRotationBoneBung = Mathf.Lerp(currentRotationBoneBung, 98f, t);
            targetRotationBoneHand = Mathf.Lerp(currentRotationBoneHand, 247f, t);
            targetRotationBoneHead = Mathf.Lerp(currentRotationBoneHead, 325f, t);
        }
    }

    private void TargetMoveEnd()
    {
        // The whole loop runs in one call, so a release snaps at once. The last step is about
        // 1.04, which Lerp clamps to 1 as in Target3h, so the bones land on the level pose.
        for (float i = 0; i < 1.08f; i += 0.08f)
        {
            targetRotationBoneBung = Mathf.Lerp(currentRotationBoneBung, 90f, i);
            targetRotationBoneHand = Mathf.Lerp(currentRotationBoneHand, 165f, i);
            targetRotationBoneHead = Mathf.Lerp(currentRotationBoneHead, 287f, i);
            // Resetting h to 0 makes the next direction event start a fresh ease, even if it
            // repeats the direction used before release.
            h = 0;
        }
    }

    /// <summary>
    /// Runs from the skeleton's UpdateLocal callback, after animation sets local bone values and
    /// before world transforms are computed, so these rotations replace the animated ones. When the
    /// player is dead, nothing is written and the animation poses the bones.
    /// </summary>
    private void RotateTarget(ISkeletonAnimation skeletonRenderer)
    {
        if (!playerHealth.isDead)
        {
            bone_Bung.Rotation = targetRotationBoneBung;
            bone_Hand.Rotation = targetRotationBoneHand;
            bone_Head.Rotation = targetRotationBoneHead;
        }
    }
}
