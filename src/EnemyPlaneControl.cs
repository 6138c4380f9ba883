/*
 * Flies a plane enemy along tweened paths and fires bursts of pooled bullets. On enable it flies
 * path 0 once in 2 s. When that ends, Finish switches to an endless closed loop of path 1 and
 * starts Shoot, which fires only while the mesh is visible. Death kills the tween and the shooting
 * coroutine.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPlaneControl : MonoBehaviour
{
    public EnemyData dataEnemyPlane;

    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    public string attack;
    [SpineAnimation]
    public string fly;
    [SpineBone]
    public string strBoneEffect;
    [SpineBone]
    public string strBoneGun;
    public EnemyHealth enemyHealth;
    public MeshRenderer meshRenderer;

    float rotationZ;

    Spine.AnimationState animationState;
    Skeleton skeleton;
    Bone boneEffect;

    Vector3 posSpawnBullet;
    Bone boneGun;
    private void OnEnable()
    {
        transform.DOKill();
        // Without paths the plane stays where it is and never shoots, since Shoot is only started
        // from Finish.
        if (PathControl.Paths != null)
        {
            transform.DOPath(PathControl.Paths[0].Path.ToArray(), 2f, PathType.CatmullRom, PathMode.Full3D, 10)
                     .SetOptions(AxisConstraint.None, AxisConstraint.X)
                     .SetLookAt(0.01f)
                     .SetEase(Ease.Linear)
                     .OnComplete(Finish);
        }
    }
    private void Start()
    {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        boneEffect = skeleton.FindBone(strBoneEffect);
        boneGun = skeleton.FindBone(strBoneGun);
        boneGun.Rotation = 30;
        enemyHealth.eventEnemyDead += Dead;
    }

    void Finish()
    {
        transform.DOKill();
        // The duration is 1 / startSpeed, so startSpeed counts laps per second: 0.25 gives a 4 s
        // lap. The true option closes the path so each lap ends back at its first point.
        transform.DOPath(PathControl.Paths[1].Path.ToArray(), 1f / dataEnemyPlane.startSpeed, PathType.CatmullRom, PathMode.Full3D, 10)
                 .SetOptions(true, AxisConstraint.None, AxisConstraint.X)
                 .SetLookAt(0.01f)
                 .SetEase(Ease.Linear)
                 .SetLoops(-1, LoopType.Restart);
        TryShoot();
    }

    void Dead()
    {
        transform.DOKill();
        StopAllCoroutines();
    }

    void TryShoot()
    {
        StartCoroutine(Shoot());
    }

    IEnumerator Shoot()
    {
        while (true)
        {
            if (meshRenderer.isVisible)
            {
                // A burst is five shots 0.2 s apart, with i running from -2 to 2 and shifting the
                // spawn by -0.6 to 0.6 units along x. A full cycle is 1 s of burst plus 3 s of
                // wait.
                for (int i = -2; i < 3; i++)
                {
                    // The attack plays once on track 1 over the fly loop on track 0, and a queued
                    // empty animation mixes track 1 back out.
                    TrackEntry trackShoot = animationState.SetAnimation(1, attack, false);
                    trackShoot.AttachmentThreshold = 0.3f;
                    trackShoot.MixDuration = 0;

                    TrackEntry trackEmty = animationState.AddEmptyAnimation(1, 0.3f, 0.1f);
                    trackEmty.MixDuration = 0.3f;

                    animationState.SetAnimation(0, fly, true);

                    posSpawnBullet = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
                    // The sign of the rotation quaternion's y part shows which way the look-at
                    // tween has turned the plane; it mirrors both the spread and the bullet angle.
                    if (transform.rotation.y < 0)
                    {
                        posSpawnBullet = new Vector3(posSpawnBullet.x - (i * 0.3f), posSpawnBullet.y, posSpawnBullet.z);
                        rotationZ = 135;
                    }
                    else
                    {
                        posSpawnBullet = new Vector3(posSpawnBullet.x + (i * 0.3f), posSpawnBullet.y, posSpawnBullet.z);
                        rotationZ = -135;
                    }
                    ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posSpawnBullet, new Vector3(0, 0, rotationZ));
                    yield return new WaitForSeconds(0.2f);
                }
            }
            yield return new WaitForSeconds(3);
        }
    }
}
