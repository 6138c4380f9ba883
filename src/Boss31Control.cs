/*
 * Drives a Spine-animated ground boss that patrols by setting its velocity, turns every ten
 * seconds, and breaks off for three attacks. The chem attack and the jump start when Boss31Attack
 * and Boss31TouchPlayer raise their events, and the bomb throw is tried on a timer. All three
 * share isAttacking: while it is set, FixedUpdate stops writing velocity and the patrol leaves the
 * animation alone. Each attack restores the run loop and clears the flag once its animation
 * completes. Death unsubscribes the events and stops the timer and every coroutine.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class Boss31Control : MonoBehaviour
{
	public SkeletonAnimation skeletonAnimation;

	public EnemyHealth enemyHealth;

	public EnemyData dataEnemy;

	[SpineAnimation("", "", true)]
	public string strAttack;
	/// <summary>
	/// Name hashes go into currentAnimation, so the patrol can tell whether the run loop is already
	/// playing without comparing strings.
	/// </summary>
	private int attackHash;

	[SpineAnimation("", "", true)]
	public string strBoom;
	private int boomHash;

	[SpineAnimation("", "", true)]
	public string strIdle;
	private int idleHash;

	[SpineAnimation("", "", true)]
	public string strJump;
	private int jumpHash;

	[SpineAnimation("", "", true)]
	public string strRun;
	private int runHash;

	[SpineBone("", "", true)]
	public string strBoneBoom;
	private Bone boneBoom;


	AnimationState animationState;

	Skeleton skeleton;


	public Rigidbody2D rgb;

	public Boss31Attack boss31Attack;

	public Boss31TouchPlayer boss31TouchPlayer;

	public GameObject boundingBoxChem;

	public GameObject boundingBoxJump;

	public GameObject boundingBoxTouch;


	bool moveLeft;
	bool moveRight;
	[HideInInspector]
	public bool isAttacking;
	int currentAnimation;

	Transform playerTransform;

	public float force;
	public float forceJump;

	void Start ()
	{
		animationState = skeletonAnimation.AnimationState;

		skeleton = skeletonAnimation.Skeleton;

		enemyHealth.eventEnemyDead += Dead;

		moveLeft = true;

		attackHash = Animator.StringToHash (strAttack);
		boomHash = Animator.StringToHash (strBoom);
		idleHash = Animator.StringToHash (strIdle);
		jumpHash = Animator.StringToHash (strJump);
		runHash = Animator.StringToHash (strRun);

		playerTransform = GameObject.FindGameObjectWithTag ("Player").GetComponentInParent<Transform> ();

		boneBoom = skeleton.FindBone (strBoneBoom);

		animationState.SetAnimation (0, strRun, true);
		currentAnimation = runHash;

		boss31Attack.eventAttack += TryAttack;
		boss31TouchPlayer.eventAttackJump += TryJump;

		StartCoroutine (ActionMove ());
		// The first bomb attempt comes after 2 seconds, then one every 10; an attempt does nothing
		// if an attack is running or the player is behind the boss.
		InvokeRepeating ("TryAttackBoom", 2, 10);
	}
	void Dead ()
	{
		// FixedUpdate stops writing velocity once isDead is set, so the last patrol speed is
		// cleared here.
		rgb.velocity = Vector2.zero;

		boss31Attack.eventAttack -= TryAttack;
		boss31TouchPlayer.eventAttackJump -= TryJump;

		CancelInvoke ();
		StopAllCoroutines ();
	}
	void FixedUpdate ()
	{
		if (!enemyHealth.isDead)
		{
			if (moveLeft && !isAttacking)
			{
				// Speed is scaled by the fixed step, so startSpeed 100 with a 0.02 s step gives 2
				// units per second.
				rgb.velocity = new Vector2 (-dataEnemy.startSpeed * Time.fixedDeltaTime, 0);
			}
			if (moveRight && !isAttacking)
			{
				rgb.velocity = new Vector2 (dataEnemy.startSpeed * Time.fixedDeltaTime, 0);
			}
		}

	}
	IEnumerator ActionMove ()
	{

		while (!enemyHealth.isDead)
		{
			// Each half-cycle lasts 10 seconds and then turns the boss; FlipX true goes with
			// moving right. The run loop is restored only if no attack owns the animation.
			yield return new WaitForSeconds (10f);
			if (currentAnimation != runHash && !isAttacking)
			{
				animationState.SetAnimation (0, strRun, true);
				currentAnimation = runHash;
			}
			skeleton.FlipX = true;
			moveLeft = false;
			moveRight = true;

			yield return new WaitForSeconds (10f);
			if (currentAnimation != runHash && !isAttacking)
			{
				animationState.SetAnimation (0, strRun, true);
				currentAnimation = runHash;
			}
			skeleton.FlipX = false;
			moveLeft = true;
			moveRight = false;

		}
	}
	void TryAttack ()
	{
		StartCoroutine (Attack ());
	}
	void TryJump ()
	{
		StartCoroutine (AttackJump ());
	}
	void TryAttackBoom ()
	{
		StartCoroutine (AttackBoom ());
	}



	IEnumerator Attack ()
	{
		// The zone reports each entry once, so the chem attack waits for the attack in progress to
		// end rather than being lost.
		while (isAttacking)
		{
			yield return null;
		}
		isAttacking = true;
		rgb.velocity = Vector2.zero;
		animationState.SetAnimation (0, strAttack, false);
		currentAnimation = attackHash;
		yield return new WaitForSeconds (0.25f);
		boundingBoxChem.SetActive (true);
		yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));
		animationState.SetAnimation (0, strRun, true);
		currentAnimation = runHash;
		isAttacking = false;
	}
	IEnumerator SetForceJump ()
	{
		// The push grows with horizontal distance: with forceJump 50 and the player 4 units to the
		// right, the force is 200 to the right. After 0.7 s the velocity is cleared to end the
		// leap.
		float distance = playerTransform.position.x - transform.position.x;
		rgb.AddForce (new Vector2 (forceJump * distance, 0));
		yield return new WaitForSeconds (0.7f);
		rgb.velocity = Vector2.zero;

	}
	IEnumerator AttackJump ()
	{
		// The touch box has already put itself away, so the jump, too, waits for the attack in
		// progress to end.
		while (isAttacking)
		{
			yield return null;
		}
		isAttacking = true;
		rgb.velocity = Vector2.zero;
		animationState.SetAnimation (0, strJump, false);
		currentAnimation = jumpHash;
		yield return new WaitForSeconds (0.5f);
		// Runs alongside, so the leap starts 0.5 s into the jump animation while this coroutine
		// waits for the animation to end.
		StartCoroutine (SetForceJump ());
		boundingBoxJump.SetActive (true);
		yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));
		animationState.SetAnimation (0, strRun, true);
		currentAnimation = runHash;
		boundingBoxJump.SetActive (false);
		// Turning the touch box back on after landing lets it trigger the next jump.
		boundingBoxChem.SetActive (true);
		boundingBoxTouch.SetActive (true);
		isAttacking = false;
		rgb.velocity = Vector2.zero;
	}
	IEnumerator AttackBoom ()
	{
		// Unlike the other two attacks, a throw that comes while an attack is running is dropped,
		// not queued.
		if (!isAttacking)
		{
			float distance = playerTransform.position.x - transform.position.x;
			// Throws only toward the side the boss faces, and only if the player is more than 1
			// unit away on that side. FlipX false faces left, so distance must be below -1.
			if (skeleton.FlipX == false && distance < -1)
			{
				rgb.velocity = Vector2.zero;
				isAttacking = true;
				animationState.SetAnimation (0, strIdle, true);
				currentAnimation = idleHash;
				yield return new WaitForSeconds (2f);
				animationState.SetAnimation (0, strBoom, false);
				currentAnimation = boomHash;
				yield return new WaitForSeconds (0.5f);
				Vector3 posSpawnBoom = skeletonAnimation.transform.TransformPoint (new Vector3 (boneBoom.WorldX, boneBoom.WorldY, 0));
				GameObject boomObject = ObjectPool.instance.GetObjectForType ("boomBoss31", false, posSpawnBoom, Vector3.zero);
				// Distance is read again after the wind-up. With force 100 and the player 3 units
				// to the left, the bomb gets -300 on x.
				distance = playerTransform.position.x - transform.position.x;
				boomObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (force * distance, 0f));
				yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));
				animationState.SetAnimation (0, strRun, true);
				currentAnimation = runHash;
				isAttacking = false;
			}
			else if (skeleton.FlipX == true && distance > 1)
			{
				// Same sequence as the branch above, for a boss facing right with the player more
				// than 1 unit to its right.
				rgb.velocity = Vector2.zero;
				isAttacking = true;
				animationState.SetAnimation (0, strIdle, true);
				currentAnimation = idleHash;
				yield return new WaitForSeconds (2f);
				animationState.SetAnimation (0, strBoom, false);
				currentAnimation = boomHash;
				yield return new WaitForSeconds (0.5f);
				Vector3 posSpawnBoom = skeletonAnimation.transform.TransformPoint (new Vector3 (boneBoom.WorldX, boneBoom.WorldY, 0));
				GameObject boomObject = ObjectPool.instance.GetObjectForType ("boomBoss31", false, posSpawnBoom, Vector3.zero);
				distance = playerTransform.position.x - transform.position.x;
				boomObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (force * distance, 0f));
				yield return new WaitForSpineAnimationComplete (animationState.GetCurrent (0));
				animationState.SetAnimation (0, strRun, true);
				currentAnimation = runHash;
				isAttacking = false;
			}
		}




	}

}
