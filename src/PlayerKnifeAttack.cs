using UnityEngine;

/// <summary>
/// Sits on the player's knife hitbox, which PlayerShoot turns on for a strike. It hurts the enemy it
/// touches, marks the hit as by knife, and turns itself off until the next strike.
/// </summary>
public class PlayerKnifeAttack : MonoBehaviour
{
    public int damage;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == 11)
        {
            EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
            // Set before the damage, so a kill by this strike counts as a knife kill.
            enemyHealth.dieByKnife = true;
            enemyHealth.TakeDamage(damage);
            gameObject.SetActive(false);
        }
    }
}
