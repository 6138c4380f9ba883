/*
 * Keeps the player's health, starting from dataPlayer.health, and broadcasts every change through
 * the static eventHealthChange. When health drops to zero or below it ends the game and runs a
 * death sequence: stop the components, play the death animation, disable everything, raise
 * eventPlayerDie and destroy the object.
 */
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;

public class PlayerHealth : MonoBehaviour
{
    public PlayerData dataPlayer;
    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation] public string deadAnimation;
    public PlayerControlAnimation playerControlAnimation;
    public PlayerController playerController;
    public PlayerShoot playerShoot;
    public PlayerTargetGun playerTargetGun;
    public PlayerMoverment playerMovement;
    public PlayerCheckEnemyBack playerCheckEnemyBack;
    [HideInInspector] public int startHealth;
    public MeshRenderer meshRenderer;
    public bool isDead;
    public GameObject laze, effectLaze;
    public Rigidbody2D rgb;
    [HideInInspector] public int currentHealth;
    Spine.AnimationState animationState;
    MaterialPropertyBlock block;
    public delegate void HealthChange();
    public static HealthChange eventHealthChange;
    public delegate void PlayerDie();
    public static PlayerDie eventPlayerDie;
    void Start()
    {
        startHealth = dataPlayer.health;
        currentHealth = startHealth;
        animationState = skeletonAnimation.AnimationState;
        ActivateEventHealthChange();
    }

    public void TakeDamage (int amount)
    {
        // The isDead guard makes later hits no-ops, so Dead starts only once. For example, 20
        // health hit for 25 drops to -5 and triggers death.
        if(!isDead)
        {
            currentHealth -= amount;
            ActivateEventHealthChange();
            if (currentHealth <= 0)
            {
                GameController.gameEnd = true;
                isDead = true;
                laze.SetActive(false);
                effectLaze.SetActive(false);
                StartCoroutine(Dead());
            }
        }
    }

    public void ActivateEventHealthChange()
    {
        if(eventHealthChange != null)
        {
            eventHealthChange();
        }
    }

    /// <summary>
    /// The death animation plays once on track 2. After 1 s the components, including
    /// playerController, are disabled; after 0.5 s more FlashDie runs, and the object is destroyed
    /// about 3.5 s after death.
    /// </summary>
    IEnumerator Dead()
    {
        playerController.StopAllEventOfPlayer();
        animationState.SetAnimation(2, deadAnimation, false);
        yield return new WaitForSeconds(1f);
        playerControlAnimation.enabled = false;
        playerController.enabled = false;
        playerMovement.enabled = false;
        playerShoot.enabled = false;
        playerTargetGun.enabled = false;
        playerCheckEnemyBack.enabled = false;
        rgb.velocity = Vector2.zero;
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FlashDie());

        
    }
    IEnumerator FlashDie()
    {
        if (eventPlayerDie != null)
            eventPlayerDie();
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
