/*
 * Drives a Spine-animated 2D player from joystick direction events and jump requests. Each
 * joystick handler may flip the skeleton, then picks an idle, run or sit loop on track 0, but only
 * when not jumping and when that loop is not already playing. The jump coroutines set an upward
 * velocity that shrinks each frame and then switch gravity on. Update caps the fall speed, detects
 * landing and switches gravity off again. Start subscribes the handlers to the static joystick
 * events, and StopEvent removes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class PlayerControlAnimation : MonoBehaviour {

	public float forceJump;
	public float timeJump;
	public Rigidbody2D rgb;

	private SkeletonAnimation skeletonAnimation;
	private Skeleton skeleton;
	private AnimationState animationState;
	/// <summary>
	/// These hashes only identify which loop was last started, by comparing with currentAnimation;
	/// no Animator plays anything here.
	/// </summary>
	private int idle_Hash;
	private int jumpUp_Hash;
	private int jumpDown_Hash;
	private int run_Hash;
	private int sit_Hash;
	/// <summary>
	/// Hash of the loop last set on track 0, so a handler does not restart a loop that is already
	/// running; it starts at 0.
	/// </summary>
	private int currentAnimation;

	[System.Serializable]
	public class StringAnimationState{
		[SpineAnimation]
		public string idle;
		[SpineAnimation]
		public string jump_up;
		[SpineAnimation]
		public string jump_down;
		[SpineAnimation]
		public string run;
		[SpineAnimation]
		public string sit;
		[SpineAnimation]
		public string attack_knife;
	}
	public StringAnimationState stringAnimationState;
	public PlayerHealth playerHealth;
	[HideInInspector]
	public bool jumping;
	/// <summary>
	/// Set once the body moves downward, so landing is only checked after a descent has begun.
	/// </summary>
	bool jumpDowning;
	float force;
	RaycastHit2D touchGround;
	public GameObject objectCallEnemy;
	public GameObject objectCallEnemyLate;
	bool checkStartGame;
	public AudioSource audioGrounding;
	/// <summary>
	/// Time.time of the last landing, used to ignore collider exits within 0.05 s of touching down.
	/// </summary>
	float timeTouchGround;
	#region code from Spine
	void Start () {
		skeletonAnimation = GetComponent<SkeletonAnimation>();
		skeleton = skeletonAnimation.Skeleton;
		animationState = skeletonAnimation.AnimationState;
		idle_Hash = Animator.StringToHash(stringAnimationState.idle);
		jumpUp_Hash = Animator.StringToHash(stringAnimationState.jump_up);
		jumpDown_Hash = Animator.StringToHash(stringAnimationState.jump_down);
		run_Hash = Animator.StringToHash(stringAnimationState.run);
		sit_Hash = Animator.StringToHash(stringAnimationState.sit);
		StartEvent ();
	}
	Animator anim;

	void Update () {
		if(rgb.velocity.y < 0) {
			jumpDowning = true;
		}
		// Limits the fall speed to 6 units per second.
		if(rgb.velocity.y <= -6f) {
			rgb.velocity = new Vector2(rgb.velocity.x, -6f);
		}

		if(jumpDowning){
			// Zero vertical speed after a descent counts as landing. Gravity is then set to 0
			// while grounded, and the jump coroutines set it back to 1.5.
			if(rgb.velocity.y == 0) {
				if(SelectLevel.soundEffect) {
					audioGrounding.Play();
				}
				rgb.gravityScale = 0;
				timeTouchGround = Time.time;
				jumping = false;
				jumpDowning = false;
			}
		}
	}
	void OnCollisionExit2D(Collision2D collision) {
		if (collision.gameObject.layer == 14 || collision.gameObject.layer == 27) {
			// Leaving a collider on either of these layers while not jumping starts a short drop,
			// unless the player landed less than 0.05 s ago.
			if(!jumping && (Time.time - timeTouchGround > 0.05f)) {
				StartCoroutine(JumpDown());
			}
		}
	}
	#endregion
	public void StartEvent() {
		EventJoyStick.eventCorner6h += ActionCorner6h;
		EventJoyStick.eventCorner8h += ActionCorner8h;
		EventJoyStick.eventCorner9h += ActionCorner9h;
		EventJoyStick.eventCorner10h += ActionCorner10h;
		EventJoyStick.eventCorner12h += ActionCorner12h;
		EventJoyStick.eventCorner2h += ActionCorner2h;
		EventJoyStick.eventCorner3h += ActionCorner3h;
		EventJoyStick.eventCorner4h += ActionCorner4h;
		EventJoyStick.eventMoveEnd += ActionMoveEnd;
	}
	public void StopEvent() {
		EventJoyStick.eventCorner6h -= ActionCorner6h;
		EventJoyStick.eventCorner8h -= ActionCorner8h;
		EventJoyStick.eventCorner9h -= ActionCorner9h;
		EventJoyStick.eventCorner10h -= ActionCorner10h;
		EventJoyStick.eventCorner12h -= ActionCorner12h;
		EventJoyStick.eventCorner2h -= ActionCorner2h;
		EventJoyStick.eventCorner3h -= ActionCorner3h;
		EventJoyStick.eventCorner4h -= ActionCorner4h;
		EventJoyStick.eventMoveEnd -= ActionMoveEnd;
	}
	void ActionCorner6h() {
		// 6h and 12h keep the current facing; the other corners set FlipX first, true for 8h to
		// 10h and false for 2h to 4h.
		if(!jumping && currentAnimation != sit_Hash) {
			animationState.SetAnimation(0, stringAnimationState.sit, true);
			currentAnimation = sit_Hash;
		}
	}
	void ActionCorner8h() {
		skeleton.FlipX = true;
		if(!jumping && currentAnimation != sit_Hash) {
			animationState.SetAnimation(0, stringAnimationState.sit, true);
			currentAnimation = sit_Hash;
		}
	}
	void ActionCorner9h() {
		skeleton.FlipX = true;
		if(!jumping && currentAnimation != run_Hash) {
			animationState.SetAnimation(0, stringAnimationState.run, true);
			currentAnimation = run_Hash;
		}
	}
	void ActionCorner10h() {
		skeleton.FlipX = true;
		if(!jumping && currentAnimation != idle_Hash) {
			animationState.SetAnimation(0, stringAnimationState.idle, true);
			currentAnimation = idle_Hash;
		}
	}
	void ActionCorner12h() {
		if(!jumping && currentAnimation != idle_Hash) {
			animationState.SetAnimation(0, stringAnimationState.idle, true);
			currentAnimation = idle_Hash;
		}
	}
	void ActionCorner2h() {
		skeleton.FlipX = false;
		if(!jumping && currentAnimation != idle_Hash) {
			animationState.SetAnimation(0, stringAnimationState.idle, true);
			currentAnimation = idle_Hash;
		}
	}
	void ActionCorner3h() {
		skeleton.FlipX = false;
		if(!jumping && currentAnimation != run_Hash) {
			animationState.SetAnimation(0, stringAnimationState.run, true);
			currentAnimation = run_Hash;
		}
	}
	void ActionCorner4h() {
		skeleton.FlipX = false;
		if(!jumping && currentAnimation != sit_Hash) {
			animationState.SetAnimation(0, stringAnimationState.sit, true);
			currentAnimation = sit_Hash;
		}
	}
	void ActionMoveEnd() {
		if(!jumping && currentAnimation != idle_Hash) {
			animationState.SetAnimation(0, stringAnimationState.idle, true);
			currentAnimation = idle_Hash;
		}
	}
	public void TryJump() {
		// Requests are ignored while a jump or drop is in progress, because jumping stays true
		// until Update sees the landing.
		if(!jumping) {
			StartCoroutine(Jump());
		}
	}
	IEnumerator Jump() {
		float timeUp = timeJump * 0.5f;
		jumping = true;
		if(currentAnimation != jumpUp_Hash) {
			animationState.SetAnimation(0, stringAnimationState.jump_up, true);
			currentAnimation = jumpUp_Hash;
		}
		for(float t = 0; t <= timeUp; t += Time.deltaTime) {
			if(jumping) {
				// Upward speed falls linearly towards 0. For example, forceJump 10 and timeJump 1
				// give timeUp 0.5, a starting speed of 5, and about 2.5 at t = 0.25.
				force = forceJump * (timeUp - t);
				rgb.velocity = new Vector2(rgb.velocity.x,force);
				yield return null;
			}
		}
		// Gravity takes over the fall, and the looping jump_down animation plays until a handler
		// changes it after landing.
		rgb.gravityScale = 1.5f;
		if(currentAnimation != jumpDown_Hash) {
			animationState.SetAnimation(0, stringAnimationState.jump_down, true);
			currentAnimation = jumpDown_Hash;
		}
	}
	IEnumerator JumpDown() {
		
		// timeUp is a tenth of Jump's. With timeJump 1 it is 0.05 s, so the starting speed is only
		// 0.05 times forceJump, giving a tiny lift before the fall.
		float timeUp = timeJump * 0.05f;
		jumping = true;
		if(currentAnimation != jumpUp_Hash) {
			animationState.SetAnimation(0, stringAnimationState.jump_up, true);
			currentAnimation = jumpUp_Hash;
		}
		for(float t = 0; t < timeUp; t += Time.deltaTime) {
			if(jumping) {
				force = forceJump * (timeUp - t);
				rgb.velocity = new Vector2(rgb.velocity.x,force);
				yield return null;
			}
		}
		rgb.gravityScale = 1.5f;
		if(currentAnimation != jumpDown_Hash) {
			animationState.SetAnimation(0, stringAnimationState.jump_down, true);
			currentAnimation = jumpDown_Hash;
		}
	}

}
