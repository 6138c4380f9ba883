using UnityEngine;

/// <summary>
/// An enemy's or a boss's bullet. It flies along the up side of its spawn rotation, so -90 flies
/// right and 90 flies left, and hurts the player it touches by damge, which shooters set at each
/// shot. It goes back to the pool on a hit or once off screen.
/// </summary>
public class BulletEnemyControl : MonoBehaviour
{
    [HideInInspector] public int damge;
    public float speedMove;

    void Update()
    {
        transform.Translate(Vector3.up * speedMove * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            other.GetComponentInParent<PlayerHealth>().TakeDamage(damge);
            ObjectPool.instance.PoolObject(gameObject);
        }
    }

    void OnBecameInvisible()
    {
        ObjectPool.instance.PoolObject(gameObject);
    }
}
