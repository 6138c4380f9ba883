using UnityEngine;

/// <summary>
/// What the player's bullets share: they fly at their data's speed, hurt the enemy they touch by the
/// saved damage (the data's damage until an upgrade is saved), count a hit on a barrier, and go back
/// to the pool on a hit or once off screen.
/// </summary>
public abstract class BulletPlayerControl : MonoBehaviour
{
    protected abstract float SpeedMove { get; }
    protected abstract int Damage { get; }

    /// <summary>
    /// The right side of the spawn rotation, so an aim of 0 flies right and 180 flies left.
    /// </summary>
    protected virtual Vector3 Direction
    {
        get { return transform.right; }
    }

    protected virtual void Update()
    {
        transform.position += Direction * SpeedMove * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 11)
        {
            EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
            enemyHealth.dieByKnife = false;
            enemyHealth.TakeDamage(Damage);
            ObjectPool.instance.PoolObject(gameObject);
        }
        else if (other.gameObject.layer == 27)
        {
            other.GetComponent<BarrierControl>().hitBullet += 1;
            ObjectPool.instance.PoolObject(gameObject);
        }
    }

    void OnBecameInvisible()
    {
        ObjectPool.instance.PoolObject(gameObject);
    }
}
