/*
 * Drives a flying Spine boss that moves from centre to right to left between three scene markers
 * and fires bullet volleys from eight bones. Update moves it with MoveTowards unless isAttacking
 * is set; the attack coroutine sets that flag to hold the boss still while it fires. Attack runs
 * five volleys and a bomb drop, then starts a fresh copy of itself, so the pattern repeats until
 * death stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Boss32Control : MonoBehaviour
{
	public SkeletonAnimation skeletonAnimation;

	public EnemyData dataEnemy;

	public EnemyHealth enemyHealth;

	[SpineAnimation("", "", true)]
	public string strAttack;

	[SpineAnimation("", "", true)]
	public string strFly;

	[SpineBone ("", "", true)]
	public string strbone1;
	Bone bone1;

	[SpineBone ("", "", true)]
	public string strbone2;
	Bone bone2;

	[SpineBone ("", "", true)]
	public string strbone3;
	Bone bone3;

	[SpineBone ("", "", true)]
	public string strbone4;
	Bone bone4;

	[SpineBone ("", "", true)]
	public string strbone5;
	Bone bone5;

	[SpineBone ("", "", true)]
	public string strbone6;
	Bone bone6;

	[SpineBone ("", "", true)]
	public string strbone7;
	Bone bone7;

	[SpineBone ("", "", true)]
	public string strbone8;
	Bone bone8;

	AnimationState animationState;
	Skeleton skeleton;
	bool moveLeft;
	bool moveRight;
	bool moveCenter;
	Transform posLeft;
	Transform posRight;
	Transform posCenter;
	bool isAttacking;
	int turn;
	Vector3[] posSpawn;
	Vector3[] posSpawnBoom;

	void Start ()
	{
		posSpawn = new Vector3[8];
		posSpawnBoom = new Vector3[2];
		animationState = skeletonAnimation.AnimationState;
		skeleton = skeletonAnimation.Skeleton;
		enemyHealth.eventEnemyDead += Dead;
		posLeft = GameObject.Find ("posLeftCam").GetComponent<Transform> ();
		posRight = GameObject.Find ("posRightCam").GetComponent<Transform> ();
		posCenter = GameObject.Find ("posCenterCam").GetComponent<Transform> ();

		moveCenter = true;
		animationState.SetAnimation (0, strFly, true);
		bone1 = skeleton.FindBone (strbone1);
		bone2 = skeleton.FindBone (strbone2);
		bone3 = skeleton.FindBone (strbone3);
		bone4 = skeleton.FindBone (strbone4);
		bone5 = skeleton.FindBone (strbone5);
		bone6 = skeleton.FindBone (strbone6);
		bone7 = skeleton.FindBone (strbone7);
		bone8 = skeleton.FindBone (strbone8);
		StartCoroutine (Attack ());
	}
	void Dead ()
	{
		StopAllCoroutines ();
	}

	void Update ()
	{
		if (moveCenter && !isAttacking)
		{
			// The three blocks run in order within one frame, so reaching the centre sets
			// moveRight, and the right block already moves the boss in that same frame. Arrival is
			// detected only when MoveTowards lands exactly on the target position.
			transform.position = Vector3.MoveTowards (transform.position, posCenter.position, dataEnemy.startSpeed * Time.deltaTime);
			if (transform.position == posCenter.position)
			{
				moveCenter = false;
				moveLeft = false;
				moveRight = true;
			}
		}
		if (moveRight && !isAttacking)
		{
			transform.position = Vector3.MoveTowards (transform.position, posRight.position, dataEnemy.startSpeed * Time.deltaTime);
			if (transform.position == posRight.position)
			{
				moveRight = false;
				moveCenter = false;
				moveLeft = true;
			}
		}
		if (moveLeft && !isAttacking)
		{
			transform.position = Vector3.MoveTowards (transform.position, posLeft.position, dataEnemy.startSpeed * Time.deltaTime);
			if (transform.position == posLeft.position)
			{
				moveLeft = false;
				moveRight = false;
				moveCenter = true;

			}
		}

	}
	IEnumerator Attack ()
	{
		// turn counts volleys. Each volley waits 5 s, then fires three waves one second apart.
		while (turn < 5)
		{
			yield return new WaitForSeconds (5f);
			isAttacking = true;
			animationState.SetAnimation (0, strAttack, true);
			for (int i = 0; i < 3; i++)
			{

				// Bone positions are read again for each wave, so the spawns follow the bones as
				// the attack animation moves them.
				posSpawn[0] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone1.WorldX, bone1.WorldY, 0));
				posSpawn[1] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone2.WorldX, bone2.WorldY, 0));
				posSpawn[2] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone3.WorldX, bone3.WorldY, 0));
				posSpawn[3] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone4.WorldX, bone4.WorldY, 0));
				posSpawn[4] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone5.WorldX, bone5.WorldY, 0));
				posSpawn[5] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone6.WorldX, bone6.WorldY, 0));
				posSpawn[6] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone7.WorldX, bone7.WorldY, 0));
				posSpawn[7] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone8.WorldX, bone8.WorldY, 0));

				for (int a = 0; a < posSpawn.Length; a++)
				{
					// Bullet a is rotated by -45·a degrees about z, so the eight bullets cover a
					// full circle in 45-degree steps: 0, -45, … -315.
					GameObject bullet = ObjectPool.instance.GetObjectForType ("BulletBoss32", false, posSpawn[a], new Vector3 (0, 0, -a * 45));
				}
				yield return new WaitForSeconds (1f);
			}
			animationState.SetAnimation (0, strFly, true);
			isAttacking = false;
			turn += 1;
		}
		// After the fifth volley there is a 2 s pause, then two bombs are spawned from bones 3 and
		// 7, rotated 180 degrees. Movement stays held for 2 more seconds.
		yield return new WaitForSeconds (2f);
		isAttacking = true;
		posSpawnBoom[0] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone3.WorldX, bone3.WorldY, 0));
		posSpawnBoom[1] = skeletonAnimation.transform.TransformPoint (new Vector3 (bone7.WorldX, bone7.WorldY, 0));
		for (int b = 0; b < posSpawnBoom.Length; b++)
		{
			GameObject bullet = ObjectPool.instance.GetObjectForType ("BulletBoomBoss32", false, posSpawnBoom[b], new Vector3 (0, 0, 180));
		}
		yield return new WaitForSeconds (2f);
		isAttacking = false;
		// turn is reset before the new coroutine starts, so its while loop runs five volleys
		// again; this copy then ends.
		turn = 0;
		StartCoroutine (Attack ());
	}



}
