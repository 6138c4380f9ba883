/*
 * Applies the boss's damage value to the PlayerHealth found above any collider tagged Player that
 * enters this trigger.
 */
using UnityEngine;

public class Boss_1Dum : MonoBehaviour
{
	public EnemyData dataBoss;

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag == "Player")
		{
			other.gameObject.GetComponentInParent<PlayerHealth> ().TakeDamage(dataBoss.damage);
		}
	}
}
