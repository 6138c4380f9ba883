/*
 * Drives a Spine boss through a fixed loop after its intro animation. The loop is idle, a gun
 * attack that fires bullet bursts from a bone, idle again, a melee animation, then walking one way
 * and back for 8 seconds each. BossAction plays the animations in sequence and sets bossWalk and
 * speedMove, which Update reads to move the boss. Death stops the coroutines, and the isDead check
 * in Update halts walking.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;


public class Boss_1Control : MonoBehaviour
{
	public EnemyData dataBoss_1;
	public GameObject bullet;

	public SkeletonAnimation skeletonAnimation;

	[SpineAnimation("", "", true)]
	public string attack_Dum;

	[SpineAnimation("", "", true)]
	public string start_Attack_Gun;

	[SpineAnimation("", "", true)]
	public string attack_Gun;

	[SpineAnimation("", "", true)]
	public string end_Attack_Gun;

	[SpineAnimation("", "", true)]
	public string boss_Show;

	[SpineAnimation("", "", true)]
	public string idle;

	[SpineAnimation("", "", true)]
	public string walk;

	[SpineBone("", "", true)]
	public string stringBoneEffect;

	AnimationState animationState;
	Skeleton skeleton;

	public EnemyHealth enemyHealth;
	bool bossWalk;
	float speedMove;
	Bone boneEffect;
	Vector3 posBoneEffect;
	Vector3 posSpawnBullet;

	/// <summary>
	/// The sign flips before every bullet, so spawns alternate between 0.1 above and 0.1 below the
	/// bone.
	/// </summary>
	float changePosBullet = 0.1f;

	void Start ()
	{
		if (skeletonAnimation)
		{
			animationState = skeletonAnimation.AnimationState;
			skeleton = skeletonAnimation.Skeleton;
			boneEffect = skeleton.FindBone (stringBoneEffect);
		}

		StartCoroutine (BossAction ());

		enemyHealth.eventEnemyDead += Dead;

	}

	void Update ()
	{
		if (bossWalk && !enemyHealth.isDead)
		{
			// A positive speedMove moves the boss left. The return leg negates it to move right,
			// while FlipX mirrors the art.
			transform.Translate (Vector3.left * speedMove * Time.deltaTime);
		}


	}
	void Dead ()
	{
		StopAllCoroutines ();

	}

	IEnumerator Shoot ()
	{
		// Four bursts of four bullets, 0.08 s apart with 0.6 s between bursts, take about 3.7 s.
		// That is longer than the 3 s the gun loop plays, so the last shots land during the end
		// animation.
		for (int j = 0; j < 4; j++)
		{
			for (int i = 0; i < 4; i++)
			{
				changePosBullet *= -1;
				posBoneEffect = skeletonAnimation.transform.TransformPoint (new Vector3 (boneEffect.WorldX, boneEffect.WorldY, 0));
				posSpawnBullet = posBoneEffect + new Vector3 (0, changePosBullet, 0);
				ObjectPool.instance.GetObjectForType (bullet.name, false, posSpawnBullet, new Vector3 (0, 0, 90));
				yield return new WaitForSeconds (0.08f);
			}
			yield return new WaitForSeconds (0.6f);
		}

	}



	IEnumerator BossAction ()
	{
		animationState.SetAnimation (0, boss_Show, false);
		yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));

		while (!enemyHealth.isDead)
		{

			animationState.SetAnimation (0, idle, true);


			yield return new WaitForSeconds (2f);

			animationState.SetAnimation (0, start_Attack_Gun, false);
			yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));
			animationState.SetAnimation (0, attack_Gun, true);
			StartCoroutine (Shoot ());
			yield return new WaitForSeconds (3f);
			animationState.SetAnimation (0, end_Attack_Gun, false);
			yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));

			animationState.SetAnimation (0, idle, true);
			yield return new WaitForSeconds (2f);


			animationState.SetAnimation (0, attack_Dum, false);
			yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));
			animationState.SetAnimation (0, walk, true);
			bossWalk = true;
			speedMove = dataBoss_1.startSpeed;
			yield return new WaitForSeconds (8f);
			bossWalk = false;
			skeleton.FlipX = true;
			animationState.SetAnimation (0, walk, true);
			bossWalk = true;
			speedMove = -dataBoss_1.startSpeed;
			yield return new WaitForSeconds (8f);
			bossWalk = false;
			skeleton.FlipX = false;
		}



	}
}
