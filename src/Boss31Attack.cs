using UnityEngine;

/// <summary>
/// Trigger in front of Boss31 that starts the chem attack each time the player steps into it.
/// </summary>
public class Boss31Attack : MonoBehaviour
{
	public delegate void Attack ();
	public event Attack eventAttack;

	void OnTriggerEnter2D (Collider2D collision)
	{
		// Only layer 9 starts the attack.
		if (collision.gameObject.layer == 9)
		{
			if (eventAttack != null)
			{
				eventAttack ();
			}
		}
	}
}
