/*
 * Raises the jump event when a collider on layer 9 enters this trigger, then deactivates itself
 * until something turns it back on.
 */
using UnityEngine;

public class Boss31TouchPlayer : MonoBehaviour
{
	public delegate void AttackJump ();
	public event AttackJump eventAttackJump;

	void OnTriggerEnter2D (Collider2D collision)
	{
		if ((collision.gameObject.layer == 9))
		{
			if (eventAttackJump != null)
			{
				eventAttackJump ();
			}
			gameObject.SetActive (false);
		}

	}
}
