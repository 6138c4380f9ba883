/*
 * Fires the player's current weapon and aims shots from joystick direction events. Each frame,
 * Update box-casts ahead on the facing side; a hit makes Shoot use the knife and hides the laser.
 * Otherwise Shoot switches on playerController.currentGun: gun 1 fires single bullets, gun 2 three
 * bullets 15° apart, gun 3 a laser raycast, and gun 4 three rockets. Each gun is limited by a
 * period computed in Start and spends an ammo counter, switching to gun 1 when that counter is
 * empty. Joystick handlers set rotationBullet, the Euler angle given to pooled bullets. StartEvent
 * and StopEvent subscribe and unsubscribe these handlers in pairs.
 */
using Spine.Unity;
using Spine;
using UnityEngine;

public class PlayerShoot : MonoBehaviour
{
    public BulletLazeData dataBulletLaze;
    public PlayerData dataPlayer;

    [SpineAnimation] public string attack;
    [SpineAnimation] public string attack_knife;

    [SpineBone] public string stringBoneEffect;
    [SpineBone] public string stringBoneEndLaze;
    [SpineBone] public string stringBoneStartLaze;

    public GameObject bulletAk;
    public GameObject bullet_3pow;
    public GameObject bulletRocket;

    public PlayerController playerController;

    private Bone boneEffect;
    private Bone boneEndLaze;
    private Bone boneStartLaze;

    /// <summary>
    /// Shared by the knife and every gun, so any attack restarts the cooldown for all of them.
    /// </summary>
    private float timePreviousAttack;

    /// <summary>
    /// Size of the box cast in Update that finds something within melee reach; layerMask picks
    /// which layers count.
    /// </summary>
    public Vector2 ziseBox;
    public LayerMask layerMask;
    public LayerMask layerMaskLaze;

    public Transform myTransform;

    public GameObject knife;
    public LineRenderer lineRenderer;
    public GameObject gameObjectLaze;
    public GameObject effectLazeTouch;

    public PlayerHealth playerHealth;

    /// <summary>
    /// Remaining ammo for guns 2 to 4. Gun 1 has no counter and never runs out.
    /// </summary>
    public int capacity3Pow;
    public int capacityLaze;
    public int capacityRocket;

    /// <summary>
    /// Fraction of ammo left for the current gun: 1 for gun 1, and for example 7 of 10 laser shots
    /// gives 0.7.
    /// </summary>
    public float percentBullet;

    public AudioSource audioKnife;
    public AudioSource audioAK;
    public AudioSource audioCanon;
    public AudioSource audioLaze;

    public SkeletonAnimation skeletonAnimation;
    private Skeleton skeleton;
    private AnimationState animationState;

    private Vector3 positionBoneEffect;
    /// <summary>
    /// Euler rotation, z in degrees, passed to each pooled bullet. Set by the joystick handlers at
    /// the bottom of this class.
    /// </summary>
    private Vector3 rotationBullet;

    private RaycastHit2D hitEnemy;
    /// <summary>
    /// Written by Update every frame and read by Shoot to choose the knife over a gun.
    /// </summary>
    private bool melee;

    private RaycastHit2D hitEnemyLaze;
    private Vector3 directionLaze;
    private Vector3 positionEndLaze;
    private Vector3 postionStartLaze;
    /// <summary>
    /// Fixed in Start from the bone gap. BulletLaze recomputes both ends on every shot but keeps
    /// this length for the ray.
    /// </summary>
    private float distanceLaze;

    /// <summary>
    /// Seconds between shots, found as 60 divided by shots per minute; for example, 120 per minute
    /// gives 0.5 s.
    /// </summary>
    private float periodShootAk;
    private float periodShoot3Pow;
    private float periodShootLaze;
    private float periodShootRocket;

    private void Start()
    {
        //Khoi tao percentBullet luc dau =1
        percentBullet = 1;

        skeleton = skeletonAnimation.Skeleton;
        animationState = skeletonAnimation.AnimationState;

        //Lay cac bone tu file json
        boneEffect = skeleton.FindBone(stringBoneEffect);
        boneEndLaze = skeleton.FindBone(stringBoneEndLaze);
        boneStartLaze = skeleton.FindBone(stringBoneStartLaze);

        // Bone world coordinates are in skeleton space, so TransformPoint maps them into scene
        // space before the distance is measured.
        postionStartLaze = skeletonAnimation.transform.TransformPoint(new Vector3(boneStartLaze.WorldX, boneStartLaze.WorldY, 0));
        positionEndLaze = skeletonAnimation.transform.TransformPoint(new Vector3(boneEndLaze.WorldX, boneEndLaze.WorldY, 0));
        distanceLaze = Vector3.Distance(postionStartLaze, positionEndLaze);

        // Until a joystick event fires, rotationBullet stays zero, which matches the unflipped
        // side.
        StartEvent();

        // Chu Ky Ban
        periodShootAk = 60f / dataPlayer.fireRateAk;
        // Upgraded rates saved in PlayerPrefs override the asset defaults; the gun 1 rate comes
        // only from the asset. A stored 0 gives an infinite period, so that gun never fires.
        periodShoot3Pow = 60f / PlayerPrefs.GetInt("fireRate3Pow", dataPlayer.fireRate3Pow);
        periodShootLaze = 60f / PlayerPrefs.GetInt("fireRateLaze", dataPlayer.fireRateLaze);
        periodShootRocket = 60f / PlayerPrefs.GetInt("fireRateRocket", dataPlayer.fireRateRocket);
    }

    /// <summary>
    /// Maps joystick directions to aim angles: 4h acts as 3h, 8h as 9h, and 6h acts like a release,
    /// falling back to the facing side. Each extra call adds duplicate handlers, and StopEvent
    /// removes only one of each.
    /// </summary>
    public void StartEvent()
    {
        EventJoyStick.eventCorner10h += Rotate10h;
        EventJoyStick.eventCorner12h += Rotate12h;
        EventJoyStick.eventCorner2h += Rotate2h;
        EventJoyStick.eventCorner3h += Rotate3h;
        EventJoyStick.eventCorner4h += Rotate3h;
        EventJoyStick.eventCorner6h += RotateMoveEnd;
        EventJoyStick.eventCorner8h += Rotate9h;
        EventJoyStick.eventCorner9h += Rotate9h;
        EventJoyStick.eventMoveEnd += RotateMoveEnd;
    }

    /// <summary>
    /// The cast reaches 0.7 units from myTransform toward the side the skeleton faces, re-evaluated
    /// every frame.
    /// </summary>
    private void Update()
    {
        //luc nao lineRed joystick sang trai phai thi mac dinh boxcast ban sang ben do
        if (!skeleton.FlipX) hitEnemy = Physics2D.BoxCast(myTransform.position, ziseBox, 0, Vector2.right, 0.7f, layerMask);
        else hitEnemy = Physics2D.BoxCast(myTransform.position, ziseBox, 0, Vector2.left, 0.7f, layerMask);

        // Something in reach means melee, so the laser is hidden while the knife is used. No hit
        // hides the knife instead.
        if (hitEnemy)
        {
            melee = true;
            OffGameObjectLaze();
        }
        else
        {
            melee = false;
            knife.SetActive(false);
        }
    }

    /// <summary>
    /// Mirrors StartEvent one for one. The static events keep a reference to this component until
    /// its handlers are removed.
    /// </summary>
    public void StopEvent()
    {
        EventJoyStick.eventCorner10h -= Rotate10h;
        EventJoyStick.eventCorner12h -= Rotate12h;
        EventJoyStick.eventCorner2h -= Rotate2h;
        EventJoyStick.eventCorner3h -= Rotate3h;
        EventJoyStick.eventCorner4h -= Rotate3h;
        EventJoyStick.eventCorner6h -= RotateMoveEnd;
        EventJoyStick.eventCorner8h -= Rotate9h;
        EventJoyStick.eventCorner9h -= Rotate9h;
        EventJoyStick.eventMoveEnd -= RotateMoveEnd;
    }

    /// <summary>
    /// BulletLaze shows these again and unmutes the audio on its next call.
    /// </summary>
    public void OffGameObjectLaze()
    {
        gameObjectLaze.SetActive(false);
        effectLazeTouch.SetActive(false);
        audioLaze.mute = true;
    }

    //kiem tra khoang cach theo chu ky ban dan
    public void Shoot()
    {
        // The knife uses dataPlayer.periodKnife directly and tests with >=, while the guns use a
        // strict >.
        if (melee)
        {
            if (Time.time - timePreviousAttack >= dataPlayer.periodKnife)
            {
                timePreviousAttack = Time.time;
                //bat vu khi dao len
                knife.SetActive(true);

                if (SelectLevel.soundEffect) audioKnife.Play();

                // The attack plays on track 2 with zero mix, so it starts at once. An empty
                // animation queued on track 1 with a 0.2 s mix and 0.1 s delay then clears that
                // track.
                TrackEntry trackEntry = animationState.SetAnimation(2, attack_knife, false);
                trackEntry.AttachmentThreshold = 0.2f;
                trackEntry.MixDuration = 0;

                TrackEntry trackEntry2 = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                trackEntry2.AttachmentThreshold = 0.2f;
            }
        }
        else
        {
            switch (playerController.currentGun)
            {
                case 1:
                    if (Time.time - timePreviousAttack > periodShootAk)
                    {
                        timePreviousAttack = Time.time;
                        // Gun 1 has unlimited ammo, so the fraction is reset to full.
                        percentBullet = 1;
                        ImportBullet_AK();
                        if (SelectLevel.soundEffect) audioAK.Play();

                        TrackEntry trackEntry = animationState.SetAnimation(2, attack, false);
                        trackEntry.AttachmentThreshold = 0.2f;
                        trackEntry.MixDuration = 0;

                        TrackEntry trackEntry2 = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                        trackEntry2.AttachmentThreshold = 0.2f;
                    }
                    break;
                case 2:
                    if (capacity3Pow > 0)
                    {
                        if (Time.time - timePreviousAttack > periodShoot3Pow)
                        {
                            timePreviousAttack = Time.time;
                            capacity3Pow--;
                            // Remaining divided by the maximum, where the maximum is the saved
                            // upgrade or the asset default; for example, 4 left of 20 gives 0.2.
                            percentBullet = (float)capacity3Pow / PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow);
                            ImportBullet_3Pow();
                            if (SelectLevel.soundEffect) audioAK.Play();

                            TrackEntry trackEntry = animationState.SetAnimation(2, attack, false);
                            trackEntry.AttachmentThreshold = 0.2f;
                            trackEntry.MixDuration = 0;

                            TrackEntry trackEntry2 = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                            trackEntry2.AttachmentThreshold = 0.2f;
                        }
                    }
                    else
                    {
                        // Runs on the Shoot call after the last bullet, so that call fires nothing
                        // and only switches to gun 1.
                        playerController.nextGun = 1;
                        playerController.ChangeGun();
                    }
                    break;
                case 3:
                    //neu dan laze con kha dung
                    if (capacityLaze > 0)
                    {
                        //chu ky ban
                        if (Time.time - timePreviousAttack > periodShootLaze)
                        {
                            timePreviousAttack = Time.time;
                            //bien dat gia tri dan Laze con ban duoc khi can
                            capacityLaze--;
                            percentBullet = (float)capacityLaze / PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze);

                            TrackEntry trackEntry = animationState.SetAnimation(2, attack, false);
                            trackEntry.AttachmentThreshold = 0.2f;
                            trackEntry.MixDuration = 0;

                            TrackEntry trackEntry2 = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                            trackEntry2.AttachmentThreshold = 0.2f;
                        }
                        // Runs on every Shoot call while ammo remains, not only when the period
                        // has passed. The beam is redrawn and deals damage on each call, while
                        // ammo and animation wait for the period.
                        BulletLaze();
                    }
                    else
                    {
                        playerController.nextGun = 1;
                        playerController.ChangeGun();
                    }
                    break;
                case 4:
                    if (capacityRocket > 0)
                    {
                        if (Time.time - timePreviousAttack > periodShootRocket)
                        {
                            timePreviousAttack = Time.time;
                            capacityRocket--;
                            percentBullet = (float)capacityRocket / PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket);
                            ImportBullet_Rocket();
                            if (SelectLevel.soundEffect) audioCanon.Play();

                            TrackEntry trackEntry = animationState.SetAnimation(2, attack, false);
                            trackEntry.AttachmentThreshold = 0.2f;
                            trackEntry.MixDuration = 0;

                            TrackEntry trackEntry2 = animationState.AddEmptyAnimation(1, 0.2f, 0.1f);
                            trackEntry2.AttachmentThreshold = 0.2f;
                        }
                    }
                    else
                    {
                        playerController.nextGun = 1;
                        playerController.ChangeGun();
                    }
                    break;
            }
        }
    }

    private void ImportBullet_AK()
    {
        //lay vi tri boneEffect
        positionBoneEffect = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
        // Takes an instance by prefab name from the pool and places it at boneEffect's scene
        // position with the current aim angle.
        ObjectPool.instance.GetObjectForType(bulletAk.name, false, positionBoneEffect , rotationBullet);
    }

    private void ImportBullet_3Pow()
    {
        // i = -1, 0, 1 gives aim -15°, aim, and aim +15°; for example, aim 90 gives 75, 90 and
        // 105.
        for (int i = -1; i < 2; i++)
        {
            positionBoneEffect = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
            ObjectPool.instance.GetObjectForType(bullet_3pow.name, false, positionBoneEffect , rotationBullet + new Vector3(0, 0 , 15) * i);
        }
    }

    private void BulletLaze()
    {
        postionStartLaze = skeletonAnimation.transform.TransformPoint(new Vector3(boneStartLaze.WorldX, boneStartLaze.WorldY, 0));
        positionEndLaze = skeletonAnimation.transform.TransformPoint(new Vector3(boneEndLaze.WorldX, boneEndLaze.WorldY, 0));

        // tinh huong tia laze
        directionLaze = positionEndLaze - postionStartLaze;

        // Casts from the start bone toward the end bone, using the fixed distanceLaze rather than
        // the current bone gap.
        hitEnemyLaze = Physics2D.Raycast(postionStartLaze, directionLaze, distanceLaze, layerMaskLaze);

        AudioSource playerSounds = audioLaze;
        playerSounds.mute = false;

        // On a hit, the beam is cut at the hit point and the touch effect is placed there.
        // Otherwise the beam spans the full bone-to-bone line.
        if (hitEnemyLaze)
        {
            lineRenderer.SetPosition(0, postionStartLaze);
            lineRenderer.SetPosition(1, hitEnemyLaze.point);

            effectLazeTouch.SetActive(true);
            effectLazeTouch.transform.position = hitEnemyLaze.point;

            // Layer 11 colliders take laser damage (the saved "damagelaze" value or the asset
            // value) and have dieByKnife cleared. Layer 27 colliders count one more hit.
            if (hitEnemyLaze.collider.gameObject.layer == 11)
            {
                hitEnemyLaze.collider.GetComponent<EnemyHealth>().TakeDamage(PlayerPrefs.GetInt("damagelaze", dataBulletLaze.damage));
                hitEnemyLaze.collider.GetComponent<EnemyHealth>().dieByKnife = false;
            }
            else if(hitEnemyLaze.collider.gameObject.layer == 27)
            {
                hitEnemyLaze.collider.GetComponent<BarrierControl>().hitBullet += 1;
            }
        }
        else
        {
            effectLazeTouch.SetActive(false);
            lineRenderer.SetPosition(0, postionStartLaze);
            lineRenderer.SetPosition(1, positionEndLaze);
        }
        // Shown after every call; Update hides it again whenever melee is detected.
        gameObjectLaze.SetActive(true);
    }

    private void ImportBullet_Rocket()
    {
        for (int i = -1; i < 2; i++)
        {
            Vector3 vectorOffsetAngle = rotationBullet + new Vector3(0, 0, -90) + new Vector3(0, 0, 20) * i;

            //lay vi tri boneEffect
            positionBoneEffect = skeletonAnimation.transform.TransformPoint(new Vector3(boneEffect.WorldX, boneEffect.WorldY, 0));
            ObjectPool.instance.GetObjectForType(bulletRocket.name, false, positionBoneEffect, vectorOffsetAngle);
        }
    }

    /// <summary>
    /// Aim angles are z degrees: 0 matches the unflipped side used in Update, 180 the flipped side,
    /// and 45, 90 and 135 lie between them.
    /// </summary>
    private void Rotate3h()
    {
        rotationBullet = Vector3.zero;
    }

    private void Rotate2h()
    {
        rotationBullet = new Vector3(0, 0, 45);
    }

    private void Rotate12h()
    {
        rotationBullet = new Vector3(0, 0, 90);
    }

    private void Rotate10h()
    {
        rotationBullet = new Vector3(0, 0, 135);
    }

    private void Rotate9h()
    {
        rotationBullet = new Vector3(0, 0, 180);
    }

    /// <summary>
    /// Used on release and for 6h: aim goes back to the facing side, so the gun never aims down.
    /// </summary>
    private void RotateMoveEnd()
    {
        if (!skeleton.FlipX) rotationBullet = Vector3.zero;
        else rotationBullet = new Vector3(0, 0, 180);
    }
}
