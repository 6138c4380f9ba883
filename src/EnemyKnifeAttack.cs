/*
 * On hitting a Player-tagged collider, deals the EnemyData damage to its parent PlayerHealth and
 * spawns a pooled cut effect at the first contact point.
 */
using UnityEngine;

public class EnemyKnifeAttack : MonoBehaviour
{
	public EnemyData dataEnenmy;
	public GameObject effectKnifeCut;
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.transform.tag == "Player")
        {
            collision.transform.GetComponentInParent<PlayerHealth>().TakeDamage(dataEnenmy.damage);
            ObjectPool.instance.GetObjectForType(effectKnifeCut.name, false, collision.contacts[0].point, Vector3.zero);
        }
    }
}
