/*
 * Handles the player's trigger pickups: items keyed by ItemControl.typeItem, three coin tags and a
 * tag that freezes the player. Item types 1–3 refill a weapon to its saved maximum and select it
 * through PlayerController.ChangeGun, type 4 adds a saved grenade and type 5 heals. Items and
 * coins are handed back to ObjectPool once collected.
 */
using System.Collections;
using UnityEngine;
public class PlayerGetItem : MonoBehaviour
{
    public PlayerData dataPlayer;
    public PlayerShoot playerShoot;
    public PlayerController playerController;
    public GameObject gameObjectLaze;
    public GameObject gameObjectEffectLaze;
    public PlayerHealth playerHealth;
    public Rigidbody2D rgb;
    public PlayerControlAnimation playerControlAnimation;
    public PlayerTargetGun playerTargetGun;
    public PlayerMoverment playerMoverment;
    public PlayerCheckEnemyBack playerCheckEnemyBack;
    public delegate void TotalBoomChange();
    /// <summary>
    /// This delegate is separate from PlayerController.eventTotalBoomChange, so listeners
    /// subscribed to one are not called by the other.
    /// </summary>
    public static TotalBoomChange eventTotalBoomChange;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Item")
        {
            switch(other.gameObject.GetComponent<ItemControl>().typeItem)
            {
                case 1:
                    // The capacity is set to the saved maximum, so the percentage computed next
                    // comes out as max/max, i.e. 1.
                    playerShoot.capacity3Pow = PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow);
                    playerShoot.percentBullet = (float)playerShoot.capacity3Pow / PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow);
                    playerController.nextGun = 2;
                    // Types 1 and 3 hide the laser objects directly, while type 2 selects the
                    // laser gun and leaves them alone.
                    gameObjectLaze.SetActive(false);
                    gameObjectEffectLaze.SetActive(false);
                    // If this gun is already selected, ChangeGun leaves the skin alone, but the
                    // ammo was still refilled above.
                    playerController.ChangeGun();
                    break;
                case 2:
                    playerShoot.capacityLaze = PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze);
                    playerShoot.percentBullet = (float)playerShoot.capacityLaze / PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze);
                    playerController.nextGun = 3;
                    playerController.ChangeGun();
                    break;
                case 3:
                    playerShoot.capacityRocket = PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket);
                    playerShoot.percentBullet = (float)playerShoot.capacityRocket / PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket);
                    playerController.nextGun = 4;
                    gameObjectLaze.SetActive(false);
                    gameObjectEffectLaze.SetActive(false);
                    playerController.ChangeGun();
                    break;
                case 4:
                    PlayerPrefs.SetInt("totalBoom", PlayerPrefs.GetInt("totalBoom") + 1);
                    if (eventTotalBoomChange != null)
                    {
                        eventTotalBoomChange();
                    }
                    break;
                case 5:
                    // The buff effect is parented to the player so it follows the player while it
                    // plays.
                    GameObject Buff3 = ObjectPool.instance.GetObjectForType("2D_Buff_03", false, transform.position, Vector3.zero);
                    Buff3.transform.parent = this.transform;
                    // Heals 10% of startHealth, truncated: a startHealth of 255 gives +25. No
                    // upper limit is applied here.
                    playerHealth.currentHealth += (int)(playerHealth.startHealth * 0.1f);
                    playerHealth.ActivateEventHealthChange();
                    break;

            }
            // The item goes back to the pool for any typeItem, including values that match no
            // case.
            ObjectPool.instance.PoolObject(other.gameObject);
        }
        // Each coin tag spawns a pooled popup and adds its value (10, 5 or 2) to both the saved
        // "coinofplayer" total and GameController.totalCoin.
        if (other.tag == "Vang")
        {
            ObjectPool.instance.GetObjectForType("10", false, transform.position, Vector3.zero);
            PlayerPrefs.SetInt("coinofplayer", PlayerPrefs.GetInt("coinofplayer") + 10);
            GameController.totalCoin += 10;
            ObjectPool.instance.PoolObject(other.gameObject);
        }
        if (other.tag == "Bac")
        {
            ObjectPool.instance.GetObjectForType("5", false, transform.position, Vector3.zero);
            PlayerPrefs.SetInt("coinofplayer", PlayerPrefs.GetInt("coinofplayer") + 5);
            GameController.totalCoin += 5;
            ObjectPool.instance.PoolObject(other.gameObject);
        }
        if (other.tag == "Dong")
        {
            ObjectPool.instance.GetObjectForType("2", false, transform.position, Vector3.zero);
            PlayerPrefs.SetInt("coinofplayer", PlayerPrefs.GetInt("coinofplayer") + 2);
            GameController.totalCoin += 2;
            ObjectPool.instance.PoolObject(other.gameObject);
        }
        if(other.tag == "BoomBoss31")
        {
            StartCoroutine(Freeze());
        }
    }

    /// <summary>
    /// Freezes the player for 3 s by halting the body, unsubscribing the components and disabling
    /// movement and the enemy-behind check.
    /// </summary>
    IEnumerator Freeze()
    {
        rgb.velocity = Vector2.zero;
        playerController.StopAllEventOfPlayer();
        playerMoverment.enabled = false;
        playerCheckEnemyBack.enabled = false;
        yield return new WaitForSeconds(3f);
        // A player who died during the freeze stays stopped. Otherwise StartAllEventOfPlayer also
        // re-enables the other components, including playerCheckEnemyBack.
        if (playerHealth.isDead)
        {
            yield break;
        }
        playerMoverment.enabled = true;
        playerController.StartAllEventOfPlayer();
    }
}
