using UnityEngine;

/// <summary>
/// A thrown grenade, the player's or an enemy's. It explodes where it lands on the ground (layer 10
/// or 14), hurts every target inside its BoomData zone and goes back to the pool. layerMaskTarget
/// picks the targets: the enemies for the player's grenade, the player for the enemies'.
/// </summary>
public class BoomControl : MonoBehaviour
{
    public BoomData dataBoom;
    public LayerMask layerMaskTarget;
    public Rigidbody2D rgb;

    /// <summary>
    /// A reused grenade starts at rest; the thrower pushes it after it is switched on.
    /// </summary>
    void OnEnable()
    {
        rgb.velocity = Vector2.zero;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10 || collision.gameObject.layer == 14)
        {
            foreach (Collider2D target in Physics2D.OverlapBoxAll(transform.position, dataBoom.zoneDamage, 0, layerMaskTarget))
            {
                if (target.gameObject.layer == 11)
                {
                    EnemyHealth enemyHealth = target.GetComponent<EnemyHealth>();
                    enemyHealth.dieByKnife = false;
                    enemyHealth.TakeDamage(dataBoom.damage);
                }
                else
                {
                    target.GetComponentInParent<PlayerHealth>().TakeDamage(dataBoom.damage);
                }
            }
            ObjectPool.instance.PoolObject(gameObject);
        }
    }
}
