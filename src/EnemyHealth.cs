/*
 * Tracks an enemy's health and reports damage and death through two events that the enemy's
 * control scripts subscribe to. TakeDamage counts a hit only while the enemy is alive and visible,
 * and for parachutists only after landing. It then updates percentHealth and starts Dead when
 * health reaches zero or less. Dead raises eventEnemyDead, sets isDead, disables the collider,
 * spawns an item and plays the die animation. Afterwards it returns the object to the pool or, for
 * bosses, destroys it. OnEnable restores health and flags so a pooled enemy can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class EnemyHealth : MonoBehaviour
{
    public EnemyData dataEnemy;

    public delegate void EnemyDead();
    public event EnemyDead eventEnemyDead;
    public event EnemyDead eventTakeDamage;
    public Collider2D collider2d;
    public bool fash;
    public bool isBoss;
    [HideInInspector]
    public float percentHealth;
    public bool isPlane;
    [HideInInspector]
    public bool isTouchGround;
    public bool isParachutist;

    [HideInInspector]
    public bool isDead;
    public MeshRenderer meshRenderer;
    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    public string animDie;
    [HideInInspector]
    public bool dieByKnife;
    private Spine.AnimationState animationState;
    private int currentHealth;
    /// <summary>
    /// For planes this is polled every frame from meshRenderer.isVisible. Other enemies rely on the
    /// visibility callbacks.
    /// </summary>
    private bool inScence;
    private int fillAlpha;
    private int fillColor;
    /// Unity
    private void OnEnable()
    {
        // Without EnemyData, currentHealth keeps whatever value it had before.
        if (dataEnemy)
        {
            currentHealth = dataEnemy.startHealth;
        }
        isDead = false;
        collider2d.enabled = true;
        isTouchGround = false;
    }

    void Start()
    {
        animationState = skeletonAnimation.AnimationState;
    }

    void Update()
    {
        if (isPlane)
        {
            if (meshRenderer.isVisible)
            {
                inScence = true;
            }
            else
            {
                inScence = false;
            }
        }
    }
    void OnBecameInvisible()
    {
        inScence = false;
    }
    private void OnBecameVisible()
    {
        inScence = true;
    }
    /// Normal
    public void TakeDamage(int amount)
    {
        if (!isDead && inScence)
        {
            if (isParachutist)
            {
                if (isTouchGround)
                {
                    currentHealth -= amount;
                    percentHealth = (float)currentHealth / dataEnemy.startHealth;
                    if (eventTakeDamage != null)
                    {
                        eventTakeDamage();
                    }
                }
            }
            else
            {
                currentHealth -= amount;
                percentHealth = (float)currentHealth / dataEnemy.startHealth;
                if (eventTakeDamage != null)
                {
                    eventTakeDamage();
                }
            }
            // Dead sets isDead before its first yield, so later hits fail the isDead check and
            // Dead starts only once.
            if (currentHealth <= 0)
            {
                StartCoroutine(Dead());
            }
        }
    }

    public IEnumerator Dead()
    {
        // The event fires while isDead is still false, so handlers run before the enemy is marked
        // dead.
        if (eventEnemyDead != null)
        {
            eventEnemyDead();
        }
        isDead = true;
        collider2d.enabled = false;
        GameController.SpawnItem(transform.position, dieByKnife);
        animationState.SetAnimation(0, animDie, false);
        // The object stays in the scene until the die clip on track 0 finishes.
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        if (!isBoss)
        {
            ObjectPool.instance.PoolObject(gameObject);
        }
        else
        {
            StartCoroutine(DestroyBoss());
        }
    }

    IEnumerator DestroyBoss()
    {
        // An object named Boss2(Clone) stays for another 3 s, and any other boss is destroyed at
        // once.
        if (gameObject.name == "Boss2(Clone)")
        {
            yield return new WaitForSeconds(3);
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
