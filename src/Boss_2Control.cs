/*
 * Flies a boss between three anchor points placed by the camera and fires bullet patterns from
 * points on its Spine bones. Start looks up the bones and anchors, loops the fly animation on
 * track 0, subscribes Dead to the health component's death event and starts Attack. Attack sets
 * one of moveCenter, moveLeft or moveRight, then waits until Update has moved the boss onto that
 * anchor and cleared the flag; those flags are the only link between the two. At each stop the
 * attack samples its muzzle points once, fires several volleys and then two rockets. Dead stops
 * every coroutine, after which Update lifts the boss 5 units above the centre anchor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class Boss_2Control : MonoBehaviour {

    public EnemyData dataBoss;
    public SkeletonAnimation skeletonAnimation;
    public EnemyHealth enemyHealth;
    [SpineAnimation]
    public string shoot1;
    [SpineAnimation]
    public string shoot2;
    [SpineAnimation]
    public string fly;
    /// <summary>
    /// Bones for the centre-stop volley. Attack stores bone 2 in posShoot1[0] and bone 1 in
    /// posShoot1[1], so the force pattern is matched to that order rather than to these names.
    /// </summary>
    [SpineBone]
    public string strBone1Shoot1;
    [SpineBone]
    public string strBone2Shoot1;
    [SpineBone]
    public string strBone3Shoot1;
    [SpineBone]
    public string strBone4Shoot1;
    [SpineBone]
    public string strBone1Shoot2;
    [SpineBone]
    public string strBone2Shoot2;
    [SpineBone]
    public string strBone1ShootRocket;
    [SpineBone]
    public string strBone2ShootRocket;

    private Spine.AnimationState animationState;
    private Skeleton skeleton;
    private Bone bone1Shoot1;
    private Bone bone2Shoot1;
    private Bone bone3Shoot1;
    private Bone bone4Shoot1;
    private Bone bone1Shoot2;
    private Bone bone2Shoot2;
    private Bone bone1ShootRocket;
    private Bone bone2ShootRocket;
    /// <summary>
    /// Found by name in Start and left null when no such object exists.
    /// </summary>
    private Transform posLeft;
    private Transform posRight;
    private Transform posCenter;
    /// <summary>
    /// Set by Attack and cleared by Update once the boss is on the anchor. Attack sets only one of
    /// them at a time.
    /// </summary>
    private bool moveCenter;
    private bool moveLeft;
    private bool moveRight;
    /// <summary>
    /// Cached muzzle points, sized to match the bone fields: four shoot1 bones, two shoot2 bones
    /// and two rocket bones.
    /// </summary>
    private Vector3[] posShoot1 = new Vector3[4];
    private Vector3[] posShoot2 = new Vector3[2];
    private Vector3[] posShootRocket = new Vector3[2];

    // Use this for initialization
    void Start()
    {
        // Bones are looked up once here. Their WorldX/WorldY are read later, so they give the pose
        // at the moment Attack samples them.
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
        bone1Shoot1 = skeleton.FindBone(strBone1Shoot1);
        bone2Shoot1 = skeleton.FindBone(strBone2Shoot1);
        bone3Shoot1 = skeleton.FindBone(strBone3Shoot1);
        bone4Shoot1 = skeleton.FindBone(strBone4Shoot1);
        bone1Shoot2 = skeleton.FindBone(strBone1Shoot2);
        bone2Shoot2 = skeleton.FindBone(strBone2Shoot2);
        bone1ShootRocket = skeleton.FindBone(strBone1ShootRocket);
        bone2ShootRocket = skeleton.FindBone(strBone2ShootRocket);
        animationState.SetAnimation(0, fly, true);
        // Attack and every pending SpawnBulletShoot1 are started on this component, so the
        // StopAllCoroutines in Dead ends all of them.
        enemyHealth.eventEnemyDead += Dead;
        GameObject lefts = GameObject.Find("posLeftCam");
        GameObject rights = GameObject.Find("posRightCam");
        GameObject centers = GameObject.Find("posCenterCam");
        if (lefts)
        {
            posLeft = lefts.transform;
        }
        if (rights)
        {
            posRight = rights.transform;
        }
        if (centers)
        {
            posCenter = centers.transform;
        }
        StartCoroutine(Attack());
    }

    // Update is called once per frame
    void Update()
    {
        if (moveCenter && !enemyHealth.isDead)
        {
            // MoveTowards moves at most startSpeed * deltaTime per frame, for example 3 * (1/60) =
            // 0.05 units. It returns the target itself once the target is within that step, which
            // is why this exact equality check can succeed.
            transform.position = Vector3.MoveTowards(transform.position, posCenter.position, dataBoss.startSpeed * Time.deltaTime);
            if (transform.position == posCenter.position)
            {
                moveCenter = false;
            }
        }

        if (moveLeft && !enemyHealth.isDead)
        {
            transform.position = Vector3.MoveTowards(transform.position, posLeft.position, dataBoss.startSpeed * Time.deltaTime);
            if (transform.position == posLeft.position)
            {
                moveLeft = false;
            }
        }

        if (moveRight && !enemyHealth.isDead)
        {
            transform.position = Vector3.MoveTowards(transform.position, posRight.position, dataBoss.startSpeed * Time.deltaTime);
            if (transform.position == posRight.position)
            {
                moveRight = false;
            }
        }

        // After death the movement flags are ignored because each is guarded by !isDead. The boss
        // heads for 5 units above the centre anchor at the normal speed.
        if (enemyHealth.isDead)
        {
            transform.position = Vector3.MoveTowards(transform.position, posCenter.position + new Vector3(0, 5, 0), dataBoss.startSpeed * Time.deltaTime);
        }
    }

    void Dead()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// The delay lets the odd-indexed bullet of each pair fire a third of a second after the even
    /// one. The bullet is taken from the pool and given a single AddForce.
    /// </summary>
    IEnumerator SpawnBulletShoot1(Vector3 posSpawn, Vector2 force, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        GameObject bulletObject = ObjectPool.instance.GetObjectForType("bulletBoss2_Shoot1", false, posSpawn, Vector3.zero);
        bulletObject.GetComponent<Rigidbody2D>().AddForce(force);
    }

    IEnumerator Attack()
    {
        // One second passes before the first move to the centre.
        yield return new WaitForSeconds(1f);
        while (!enemyHealth.isDead)
        {
            moveCenter = true;
            // WaitUntil checks every frame. Update clears the flag only while the boss is alive,
            // but on death Dead has already stopped this coroutine.
            yield return new WaitUntil(() => moveCenter == false);
            yield return new WaitForSeconds(2);
            // Bone world coordinates are in skeleton space, and TransformPoint maps them through
            // the skeleton object's transform. They are sampled once after arrival, so the muzzles
            // stay fixed for all five volleys.
            posShoot1[0] = skeletonAnimation.transform.TransformPoint(new Vector3(bone2Shoot1.WorldX, bone2Shoot1.WorldY, 0));
            posShoot1[1] = skeletonAnimation.transform.TransformPoint(new Vector3(bone1Shoot1.WorldX, bone1Shoot1.WorldY, 0));
            posShoot1[2] = skeletonAnimation.transform.TransformPoint(new Vector3(bone3Shoot1.WorldX, bone3Shoot1.WorldY, 0));
            posShoot1[3] = skeletonAnimation.transform.TransformPoint(new Vector3(bone4Shoot1.WorldX, bone4Shoot1.WorldY, 0));
            posShootRocket[0] = skeletonAnimation.transform.TransformPoint(new Vector3(bone1ShootRocket.WorldX, bone1ShootRocket.WorldY, 0));
            posShootRocket[1] = skeletonAnimation.transform.TransformPoint(new Vector3(bone2ShootRocket.WorldX, bone2ShootRocket.WorldY, 0));

            // Five volleys, each dataBoss.timeAttack seconds apart.
            for (int i = 0; i < 5; i++)
            {
                // The shoot animation plays on track 1 over fly, with no mix so it starts at once.
                // The queued empty animation fades track 1 back out: a 0.2 s mix that starts after
                // a 0.1 s delay.
                TrackEntry trackShoot1 = animationState.SetAnimation(1, shoot1, false);
                trackShoot1.AttachmentThreshold = 0.2f;
                trackShoot1.MixDuration = 0f;
                TrackEntry emtry = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                emtry.AttachmentThreshold = 0.2f;
                // Setting fly again restarts the track 0 loop on every volley.
                animationState.SetAnimation(0, fly, true);
                for (int j = 0; j < posShoot1.Length; j++)
                {
                    if (j <= 1)
                    {
                        // Force is (80 + 40*(j%2), 80) and delay is (j%2)/3. For j=0 that gives
                        // (80,80) at once, and for j=1 it gives (120,80) after 0.33 s. For j=2 and
                        // j=3 the else branch mirrors this to (-80,80) and (-120,80).
                        StartCoroutine(SpawnBulletShoot1(posShoot1[j], new Vector2(80 + (j % 2) * 40, 80), (j % 2) / 3f));
                    }
                    else
                    {
                        StartCoroutine(SpawnBulletShoot1(posShoot1[j], new Vector2(-80 - (j % 2) * 40, 80), (j % 2) / 3f));
                    }
                }
                yield return new WaitForSeconds(dataBoss.timeAttack);
            }

            for (int k = 0; k < posShootRocket.Length; k++)
            {
                // Rockets spawn rotated 180° about z, and each takes the boss's damage value.
                GameObject bulletObject = ObjectPool.instance.GetObjectForType("BulletEnemyRocket", false, posShootRocket[k], new Vector3(0, 0, 180));
                bulletObject.GetComponent<BulletEnemyRocketControl>().damge = dataBoss.damage;
            }

            yield return new WaitForSeconds(2);
            moveLeft = true;
            yield return new WaitUntil(() => moveLeft == false);
            yield return new WaitForSeconds(2);

            // The boss has moved, so the shoot2 and rocket muzzles are sampled again at the left
            // anchor.
            posShoot2[0] = skeletonAnimation.transform.TransformPoint(new Vector3(bone1Shoot2.WorldX, bone1Shoot2.WorldY, 0));
            posShoot2[1] = skeletonAnimation.transform.TransformPoint(new Vector3(bone2Shoot2.WorldX, bone2Shoot2.WorldY, 0));
            posShootRocket[0] = skeletonAnimation.transform.TransformPoint(new Vector3(bone1ShootRocket.WorldX, bone1ShootRocket.WorldY, 0));
            posShootRocket[1] = skeletonAnimation.transform.TransformPoint(new Vector3(bone2ShootRocket.WorldX, bone2ShootRocket.WorldY, 0));

            for (int i = 0; i < 5; i++)
            {
                TrackEntry trackShoot2 = animationState.SetAnimation(1, shoot2, false);
                trackShoot2.AttachmentThreshold = 0.2f;
                trackShoot2.MixDuration = 0f;
                TrackEntry emtry = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                emtry.AttachmentThreshold = 0.2f;
                animationState.SetAnimation(0, fly, true);
                for (int j = 0; j < posShoot2.Length; j++)
                {
                    // Muzzle 0 emits bullets at 130° and 140°, and muzzle 1 emits the mirrored
                    // -130° and -140°. That is four bullets per volley and twenty over the five
                    // volleys.
                    if (j == 0)
                    {
                        ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posShoot2[j], new Vector3(0, 0, 130));
                        ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posShoot2[j], new Vector3(0, 0, 140));
                    }
                    else
                    {
                        ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posShoot2[j], new Vector3(0, 0, -130));
                        ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posShoot2[j], new Vector3(0, 0, -140));
                    }
                }
                yield return new WaitForSeconds(dataBoss.timeAttack);
            }

            for (int k = 0; k < posShootRocket.Length; k++)
            {
                GameObject bulletObject = ObjectPool.instance.GetObjectForType("BulletEnemyRocket", false, posShootRocket[k], new Vector3(0, 0, 180));
                bulletObject.GetComponent<BulletEnemyRocketControl>().damge = dataBoss.damage;
            }

            yield return new WaitForSeconds(2);
            moveRight = true;
            yield return new WaitUntil(() => moveRight == false);
            yield return new WaitForSeconds(2);

            posShoot2[0] = skeletonAnimation.transform.TransformPoint(new Vector3(bone1Shoot2.WorldX, bone1Shoot2.WorldY, 0));
            posShoot2[1] = skeletonAnimation.transform.TransformPoint(new Vector3(bone2Shoot2.WorldX, bone2Shoot2.WorldY, 0));
            posShootRocket[0] = skeletonAnimation.transform.TransformPoint(new Vector3(bone1ShootRocket.WorldX, bone1ShootRocket.WorldY, 0));
            posShootRocket[1] = skeletonAnimation.transform.TransformPoint(new Vector3(bone2ShootRocket.WorldX, bone2ShootRocket.WorldY, 0));

            // At the right anchor there are only three volleys, each with one bullet per muzzle at
            // ±135°.
            for (int i = 0; i < 3; i++)
            {
                TrackEntry trackShoot2 = animationState.SetAnimation(1, shoot2, false);
                trackShoot2.AttachmentThreshold = 0.2f;
                trackShoot2.MixDuration = 0f;
                TrackEntry emtry = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                emtry.AttachmentThreshold = 0.2f;
                animationState.SetAnimation(0, fly, true);
                for (int j = 0; j < posShoot2.Length; j++)
                {
                    if (j == 0)
                    {
                        ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posShoot2[j], new Vector3(0, 0, 135));
                    }
                    else
                    {
                        ObjectPool.instance.GetObjectForType("BulletEnemyPlane", false, posShoot2[j], new Vector3(0, 0, -135));
                    }
                }
                yield return new WaitForSeconds(dataBoss.timeAttack);
            }

            for (int k = 0; k < posShootRocket.Length; k++)
            {
                ObjectPool.instance.GetObjectForType("BulletEnemyRocket", false, posShootRocket[k], new Vector3(0, 0, 180));
            }
            // After a final 2 s the loop starts again with the move to the centre, as long as the
            // boss is alive.
            yield return new WaitForSeconds(2);
        }
    }
}
