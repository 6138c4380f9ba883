/*
 * Runs one level's HUD, end screen and upgrade panel. Start caches the player's components, resets
 * the static level counters and subscribes to static player events; Update then ticks the play
 * timer, ammo fill and map progress until gameEnd is set. A win or death event runs EndGame, which
 * returns pooled objects, scores the level conditions into stars and a coin bonus saved in
 * PlayerPrefs, shows the result and unsubscribes. Button handlers drive pausing, scene changes and
 * gun upgrades whose prices and stats are read from and written to PlayerPrefs. The static
 * SpawnItem counts kills and drops pooled items when the kill count hits certain multiples.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public SkeletonGraphic skeletonGraphicItem;

	public SkeletonGraphic skeletonGraphicEndGame;

	public GameObject canvasControl;

	public GameObject canvasEndGame;

	/// <summary>
	/// Static so the static SpawnItem can count kills; Start resets it because statics keep their
	/// value across scene loads.
	/// </summary>
	public static int totalEnemyDie;

	/// <summary>
	/// Counts kills where SpawnItem received dieByKnife true; it is scored against the knife
	/// condition.
	/// </summary>
	public static int totalEnemyDieByKife;

	public Text textTimePlay;

	public Slider sliderMap;

	public Transform targetVictory;

	public Text textTotalBoom;

	public Image imgHealth;

	public GameObject panel_Pause;

	public GameObject panel_Upgrade;

	public Text text_PriceUpgradeGun;

	public Bullet3PowData dataBullet3pow;

	public BulletLazeData dataBulletLaze;

	public BulletRocketData dataBulletRocket;

	public PlayerData dataPlayer;

	public Text textCoinPlayer;

	public Image img_NameGun;

	public Sprite sprite_HeckerKnoch;

	public Sprite sprite_AT4;

	public Sprite sprite_Laze;

	public Text text_damage;

	public Text text_DamageUp;

	public Text text_CapacityUp;

	public Text text_FireRate;

	public Text text_Capacity;

	public Image img_Damage;

	public Image img_FireRate;

	public Image img_Capacity;

	public Image img_DamageUp;

	public Image img_CapacityUp;

	public Button but_UpgradeGun;

	public Image img_CapacityBullet;

	public Text textCoindition;

	public Image img_Condition1;

	public Image img_Condition2;

	public Image img_Condition3;

	public Sprite sprite_Complete;

	public Sprite sprite_Fail;

	public Text text_CoinReceive;

	public Text text_CoinBonus;

	public Image img_CoinReceive;

	public Image img_CoinBonus;

	public Image[] star;

	public Button butRestart;

	public Button butContinue;

	public Text textCondition_Pause;

	public AudioSource audioButton;

	public GameObject objectWarning;

	public GameObject boss;

	public GameObject healthBoss;

	public Image imgHealthBoss;

	/// <summary>
	/// Read only when scoring the rescue condition, and unlike most checks it does not also require
	/// the player to be alive.
	/// </summary>
	public bool hostageFree;

	public CameraFollowGameObject camFollowPlayer;

	private PlayerShoot playerShoot;

	private PlayerControlAnimation playerControlAnimation;

	private PlayerController playerController;

	private PlayerHealth playerHealth;

	private bool paused;

	private float timePlay;

	/// <summary>
	/// Straight-line distance from the player's start to targetVictory, measured once in Start and
	/// used as the slider's denominator.
	/// </summary>
	private float distanceToVictory;

	private float distanceFromPosStartToPlayer;

	private Vector3 posStart;

	private GameObject player;

	/// <summary>
	/// Upgrade panel selection: 1 is the 3pow gun, 2 the laze, 3 the rocket, and the next and
	/// previous buttons cycle it.
	/// </summary>
	private int typeGun;

	private int coinOfPlayer;

	/// <summary>
	/// Stars earned, one per met condition, filled by SetCondition and read by SetAnimation,
	/// ShowStar and the bonus switch.
	/// </summary>
	private int numberStarShow;

	private int coinBonus;

	private GameObject bossObject;

	/// <summary>
	/// Static end-of-level flag that stops Update and the input handlers; the restart and
	/// next-level buttons clear it before loading, since statics survive scene loads.
	/// </summary>
	[HideInInspector]
	public static bool gameEnd;

	[HideInInspector]
	public static int totalCoin;

	/// <summary>
	/// Reset in Start and scored against the grenade condition.
	/// </summary>
	[HideInInspector]
	public static int useGrenade;

	/// <summary>
	/// These starting prices are replaced from the saved upgrade count by PriceUpgratePow,
	/// PriceUpgrateLaze and PriceUpgrateRocket before the panel shows them.
	/// </summary>
	private int priceUpgradeGun3Pow = 100;

	private int priceUpgradeGunLaze = 200;

	private int priceUpgradeGunRocket = 300;

	private void Start()
	{
		// FindGameObjectWithTag returns null when no tagged object is active; the player lookups
		// are then skipped, and Update skips the map slider.
		player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
		{
			playerShoot = player.GetComponentInParent<PlayerShoot>();
			playerControlAnimation = player.GetComponentInParent<PlayerControlAnimation>();
			playerController = player.GetComponentInParent<PlayerController>();
			playerHealth = player.GetComponentInParent<PlayerHealth>();
			distanceToVictory = Vector3.Distance(player.transform.position, targetVictory.position);
			// GetComponentInParent checks the object itself first, so this is the player's own
			// position, the same point distanceToVictory was measured from.
			posStart = player.GetComponentInParent<Transform>().position;
			textTotalBoom.text = PlayerPrefs.GetInt("totalBoom", 5).ToString();
		}
		// These counters are static and would keep values from the previous level, so each level
		// starts them at zero here.
		totalEnemyDie = 0;
		totalEnemyDieByKife = 0;
		useGrenade = 0;
		totalCoin = 0;
		timePlay = 0f;
		// += appends a handler. A second Start on another instance would add a second copy.
		PlayerController.eventTotalBoomChange += ShowTotalBoom;
		PlayerGetItem.eventTotalBoomChange += ShowTotalBoom;
		PlayerController.eventPlayerWin += EndGame;
		PlayerController.eventCallBoss += CallBoss;
		PlayerHealth.eventHealthChange += SetImageHealth;
		PlayerHealth.eventPlayerDie += EndGame;
	}

	private void Update()
	{
		if (!gameEnd)
		{
			// Time.deltaTime is zero while Time.timeScale is 0, so the pause panel also stops this
			// timer.
			timePlay += Time.deltaTime;
			textTimePlay.text = GetStringDateTime(timePlay);
			// Rounds to one decimal, so the ammo bar moves in tenths: 0.46 shows as 0.5.
			img_CapacityBullet.fillAmount = (float)Math.Round(playerShoot.percentBullet, 1);
		}
		if (player != null && !gameEnd)
		{
			// Progress is the straight-line distance from the start divided by the start-to-target
			// distance: 100 units apart with 25 walked gives 0.25, and the Slider clamps values
			// past its range.
			distanceFromPosStartToPlayer = Vector3.Distance(posStart, player.transform.position);
			sliderMap.value = distanceFromPosStartToPlayer / distanceToVictory;
		}
	}

	private void SetImageHealth()
	{
		// The cast applies before the division, so 30 of 100 health gives 0.3 rather than the
		// integer 0.
		imgHealth.fillAmount = (float)playerHealth.currentHealth / playerHealth.startHealth;
	}

	public void ShowTotalBoom()
	{
		textTotalBoom.text = PlayerPrefs.GetInt("totalBoom").ToString();
	}

	private void EndGame()
	{
		canvasEndGame.SetActive(true);
		canvasControl.SetActive(false);
		PoolAllObject();
		// SetCondition must run before SetAnimation, ShowCoin and ShowStar, which read the star
		// count and bonus it computes.
		SetCondition();
		SetAnimation();
		ShowCondition();
		ShowCoin();
		ShowStar();
		// Unsubscribing here means a later win or death event no longer reruns the end screen.
		StopEvent();
		// ReachableViaLocalAreaNetwork means Wi-Fi or cable, so the full-screen ad is skipped on
		// mobile data or offline.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			AdsController.Instance.ShowFull();
		}
	}

	private void CallBoss()
	{
		StartCoroutine(CallBossDelay());
	}

	private IEnumerator CallBossDelay()
	{
		// WaitForSeconds uses scaled time, so pausing stretches the 2 s before the warning and the
		// 4 s before the boss.
		yield return new WaitForSeconds(2f);
		objectWarning.SetActive(true);
		yield return new WaitForSeconds(4f);
		healthBoss.SetActive(true);
		// The boss spawns at the prefab's own position and rotation; its death event ends the
		// level as a win through the player controller, and its damage event drives the boss bar.
		bossObject = Instantiate(boss, boss.transform.position, boss.transform.rotation);
		bossObject.GetComponent<EnemyHealth>().eventEnemyDead += playerController.EndGameWin;
		bossObject.GetComponent<EnemyHealth>().eventTakeDamage += BossTakeDamage;
		camFollowPlayer.hasBoss = true;
		// StopAllCoroutines only stops coroutines started on that camera component.
		camFollowPlayer.StopAllCoroutines();
	}

	private void BossTakeDamage()
	{
		// Reads percentHealth on each hit and uses it directly as the bar's fill fraction.
		imgHealthBoss.fillAmount = bossObject.GetComponent<EnemyHealth>().percentHealth;
	}

	private void SetAnimation()
	{
		// Victory needs a living player and at least one star; dying, or surviving with no
		// condition met, shows defeat.
		if (!playerHealth.isDead && numberStarShow >= 1)
		{
			skeletonGraphicEndGame.AnimationState.SetAnimation(0, "victory", true);
			img_CoinBonus.gameObject.SetActive(true);
			text_CoinBonus.gameObject.SetActive(true);
			butContinue.gameObject.SetActive(true);
			butRestart.gameObject.SetActive(false);
			// The unlock count advances only when the level just won is the newest unlocked one,
			// so replaying level 2 with 5 unlocked leaves it at 5.
			if (SelectLevel.level == PlayerPrefs.GetInt("levelpassed", 1))
			{
				PlayerPrefs.SetInt("levelpassed", PlayerPrefs.GetInt("levelpassed", 1) + 1);
			}
		}
		else
		{
			skeletonGraphicEndGame.AnimationState.SetAnimation(0, "defeted", true);
			img_CoinBonus.gameObject.SetActive(false);
			text_CoinBonus.gameObject.SetActive(false);
			butContinue.gameObject.SetActive(false);
			butRestart.gameObject.SetActive(true);
		}
	}

	private void ShowCoin()
	{
		text_CoinReceive.text = "Coin Receive: " + totalCoin;
		text_CoinBonus.text = "Coin Bonus: " + coinBonus;
	}

	private void StopEvent()
	{
		// -= matches by target and method, so it removes the handler added in Start.
		PlayerController.eventTotalBoomChange -= ShowTotalBoom;
		PlayerGetItem.eventTotalBoomChange -= ShowTotalBoom;
		PlayerController.eventPlayerWin -= EndGame;
		PlayerHealth.eventHealthChange -= SetImageHealth;
		PlayerHealth.eventPlayerDie -= EndGame;
		PlayerController.eventCallBoss -= CallBoss;
	}

	private void ShowCondition()
	{
		textCoindition.text = ControlCondition.conditionText;
	}

	private void SetCondition()
	{
		// Each enabled check that passes adds one star. Icons go to rows by group: row 1 for the
		// kill, knife, mission and boss checks, row 2 for time, coins and hostage, and row 3 for
		// health and grenades.
		if (ControlCondition.condition_CheckKillEnemy)
		{
			// Percent of the level's enemy total: 12 kills of 20 gives 60, which passes a
			// threshold of 60 because the test is >=.
			float percentKilled = (float)totalEnemyDie / ControlCondition.condition_totalEnemy * 100f;
			if (percentKilled >= ControlCondition.condition_PercentKillEnemy && !playerHealth.isDead)
			{
				img_Condition1.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition1.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckEnemyDieByKnife)
		{
			if (totalEnemyDieByKife >= ControlCondition.condition_EnemyDieByKnife && !playerHealth.isDead)
			{
				img_Condition1.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition1.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckCompleteMission)
		{
			if (!playerHealth.isDead)
			{
				img_Condition1.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition1.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.boss)
		{
			if (!playerHealth.isDead)
			{
				img_Condition1.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition1.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckTime)
		{
			if (timePlay <= ControlCondition.condition_Time && !playerHealth.isDead)
			{
				img_Condition2.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition2.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckCoinReceive)
		{
			// The coin check, like the hostage check, passes even if the player died.
			if (totalCoin >= ControlCondition.condition_CoinReceive)
			{
				img_Condition2.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition2.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckRescueHostage)
		{
			if (hostageFree)
			{
				img_Condition2.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition2.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckHealth)
		{
			// Uses strict >, so landing exactly on the threshold fails: 50 of 100 health against
			// 50 misses the star.
			float percentHealth = (float)playerHealth.currentHealth / playerHealth.startHealth * 100f;
			if (percentHealth > ControlCondition.condition_PercentHealth && !playerHealth.isDead)
			{
				img_Condition3.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition3.sprite = sprite_Fail;
			}
		}
		if (ControlCondition.condition_CheckUseGrenade)
		{
			if (useGrenade >= ControlCondition.condition_UseGrenade && !playerHealth.isDead)
			{
				img_Condition3.sprite = sprite_Complete;
				numberStarShow++;
			}
			else
			{
				img_Condition3.sprite = sprite_Fail;
			}
		}
		// One, two or three stars pay 30, 60 or 150; any other count leaves coinBonus as it was,
		// which is 0 on a fresh controller.
		switch (numberStarShow)
		{
		case 1:
			coinBonus = 30;
			break;
		case 2:
			coinBonus = 60;
			break;
		case 3:
			coinBonus = 150;
			break;
		}
		// The bonus is written to the saved coin total here, in the same step as scoring, and only
		// for a living player: the defeat screen shows no bonus.
		if (!playerHealth.isDead)
		{
			PlayerPrefs.SetInt("coinofplayer", PlayerPrefs.GetInt("coinofplayer") + coinBonus);
		}
	}

	private void ShowStar()
	{
		// Shows the first numberStarShow entries, so star must hold at least as many images as
		// stars earned.
		for (int i = 0; i < numberStarShow; i++)
		{
			star[i].gameObject.SetActive(true);
		}
	}

	private void PoolAllObject()
	{
		// GameObject.Find only finds active objects by exact name, so an active object named
		// ObjectPool must exist; each of its children is handed back to the pool.
		GameObject objectPool = GameObject.Find("ObjectPool");
		foreach (Transform item in objectPool.transform)
		{
			ObjectPool.instance.PoolObject(item.gameObject);
		}
	}

	/// <summary>
	/// Builds a colon-separated time with seconds always two digits and minutes unpadded: 5 s gives
	/// "00: 05", 75 s gives "1: 15", 3725 s gives "1: 2: 05".
	/// </summary>
	public string GetStringDateTime(float duration)
	{
		TimeSpan timeSpan = TimeSpan.FromSeconds(duration);
		string textDays = string.Empty;
		string textHours = string.Empty;
		string textMinutes = string.Empty;
		string textSeconds = string.Empty;
		int seconds = timeSpan.Seconds;
		int minutes = timeSpan.Minutes;
		int hours = timeSpan.Hours;
		int days = timeSpan.Days;
		if (days > 0)
		{
			textDays = days + ": ";
		}
		if (hours > 0)
		{
			textHours = hours + ": ";
		}
		if (minutes != 0)
		{
			textMinutes = minutes + ": ";
		}
		if (seconds < 10)
		{
			textSeconds = "0" + seconds;
		}
		else
		{
			textSeconds = seconds.ToString();
		}
		// Zero minutes become "00: ", so the minutes field is never dropped, even when hours are
		// shown: 3605 s gives "1: 00: 05".
		if (minutes == 0)
		{
			textMinutes = "00: ";
		}
		return textDays + textHours + textMinutes + textSeconds;
	}

	/// <summary>
	/// These input handlers do nothing once gameEnd is set, so buttons pressed behind the end
	/// screen have no effect.
	/// </summary>
	public void TryShoot()
	{
		if (!gameEnd)
		{
			playerShoot.Shoot();
		}
	}

	public void Jump()
	{
		if (!gameEnd)
		{
			playerControlAnimation.TryJump();
		}
	}

	public void TryAttackBoom()
	{
		if (!gameEnd)
		{
			playerController.AttackBoom_Animation();
		}
	}

	public void TryNextGun()
	{
		if (!gameEnd)
		{
			playerController.NextGun();
		}
	}

	public void TryPreviousGun()
	{
		if (!gameEnd)
		{
			playerController.PreviousGun();
		}
	}

	public void OffLaze()
	{
		if (!gameEnd)
		{
			playerShoot.OffGameObjectLaze();
		}
	}

	/// <summary>
	/// Notifies the Android side through a static Java call, then freezes scaled time; ButContinue
	/// restores it.
	/// </summary>
	public void PauseGame()
	{
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.rambo2.metalw.Rmet");
		androidJavaClass.CallStatic("onGameMenuHome");
		audioButton.Play();
		Time.timeScale = 0f;
		panel_Pause.SetActive(true);
		textCondition_Pause.text = ControlCondition.conditionText;
	}

	/// <summary>
	/// Static events outlive the scene, so this controller's handlers are removed before the load.
	/// timeScale returns to 1 because a pause would otherwise carry into the menu scene.
	/// </summary>
	public void ButMenu()
	{
		audioButton.Play();
		PoolAllObject();
		playerController.StopAllEventOfPlayer();
		StopEvent();
		Time.timeScale = 1f;
		SceneManager.LoadScene(1);
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.rambo2.metalw.Rmet");
		androidJavaClass.CallStatic("onGameResume");
	}

	public void ButContinue()
	{
		audioButton.Play();
		Time.timeScale = 1f;
		panel_Pause.SetActive(false);
	}

	public void ButRestart()
	{
		audioButton.Play();
		gameEnd = false;
		// Level n lives at build index n + 1, the same mapping ButNextScene uses.
		SceneManager.LoadScene(SelectLevel.level + 1);
		AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.rambo2.metalw.Rmet");
		androidJavaClass.CallStatic("onGameResume");
	}

	public void ButNextScene()
	{
		audioButton.Play();
		gameEnd = false;
		// Moves on only if the next level is unlocked. At level 3 with 4 unlocked, it calls
		// GetCondition(3) and loads scene 5; with 3 unlocked, the increment is undone and nothing
		// loads.
		SelectLevel.level++;
		if (SelectLevel.level <= PlayerPrefs.GetInt("levelpassed", 1))
		{
			SelectLevel.GetCondition(SelectLevel.level - 1);
			SceneManager.LoadScene(SelectLevel.level + 1);
		}
		else
		{
			SelectLevel.level--;
		}
	}

	/// <summary>
	/// Opens the panel on the 3pow gun, refreshing the price from the saved count before displaying
	/// it.
	/// </summary>
	public void ButUpgrade()
	{
		audioButton.Play();
		PriceUpgratePow();
		panel_Upgrade.SetActive(true);
		typeGun = 1;
		skeletonGraphicItem.AnimationState.SetAnimation(0, "3pow_effect", true);
		img_NameGun.sprite = sprite_HeckerKnoch;
		textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
		text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
		ShowData3Pow();
	}

	public void ButNextGun()
	{
		audioButton.Play();
		// Cycles 1, 2, 3, then back to 1; each case refreshes the price, animation, name sprite
		// and stats for the new gun.
		switch (typeGun)
		{
		case 1:
			typeGun = 2;
			PriceUpgrateLaze();
			skeletonGraphicItem.AnimationState.SetAnimation(0, "laze_effect2", true);
			img_NameGun.sprite = sprite_Laze;
			text_PriceUpgradeGun.text = priceUpgradeGunLaze.ToString();
			ShowDataLaze();
			break;
		case 2:
			typeGun = 3;
			PriceUpgrateRocket();
			skeletonGraphicItem.AnimationState.SetAnimation(0, "rocket_effect", true);
			img_NameGun.sprite = sprite_AT4;
			text_PriceUpgradeGun.text = priceUpgradeGunRocket.ToString();
			ShowDataRocket();
			break;
		case 3:
			typeGun = 1;
			PriceUpgratePow();
			skeletonGraphicItem.AnimationState.SetAnimation(0, "3pow_effect", true);
			img_NameGun.sprite = sprite_HeckerKnoch;
			text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
			ShowData3Pow();
			break;
		}
	}

	public void ButPreviousGun()
	{
		audioButton.Play();
		// The same cycle in reverse: 1 to 3, 3 to 2, 2 to 1.
		switch (typeGun)
		{
		case 1:
			typeGun = 3;
			PriceUpgrateRocket();
			skeletonGraphicItem.AnimationState.SetAnimation(0, "rocket_effect", true);
			img_NameGun.sprite = sprite_AT4;
			text_PriceUpgradeGun.text = priceUpgradeGunRocket.ToString();
			ShowDataRocket();
			break;
		case 2:
			typeGun = 1;
			PriceUpgratePow();
			skeletonGraphicItem.AnimationState.SetAnimation(0, "3pow_effect", true);
			img_NameGun.sprite = sprite_HeckerKnoch;
			text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
			ShowData3Pow();
			break;
		case 3:
			typeGun = 2;
			PriceUpgrateLaze();
			skeletonGraphicItem.AnimationState.SetAnimation(0, "laze_effect2", true);
			img_NameGun.sprite = sprite_Laze;
			text_PriceUpgradeGun.text = priceUpgradeGunLaze.ToString();
			ShowDataLaze();
			break;
		}
	}

	public void ButUpgradeGun()
	{
		audioButton.Play();
		// The purchase is checked against the saved coin total; with too few coins nothing changes
		// and no message is shown.
		coinOfPlayer = PlayerPrefs.GetInt("coinofplayer");
		switch (typeGun)
		{
		case 1:
			if (coinOfPlayer >= priceUpgradeGun3Pow)
			{
				PlayerPrefs.SetInt("coinofplayer", coinOfPlayer - priceUpgradeGun3Pow);
				textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
				// Each upgrade adds half the base damage, truncated to an integer, as the panel
				// shows. A base of 10 grows 10, 15, 20.
				PlayerPrefs.SetInt("damage3pow", PlayerPrefs.GetInt("damage3pow", dataBullet3pow.damage) + (int)(dataBullet3pow.damage * 0.5f));
				// Capacity grows by its base on each upgrade: a base of 20 goes 20, 40, 60.
				PlayerPrefs.SetInt("capacity3pow", PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow) + dataPlayer.capacity3Pow);
				ShowData3Pow();
				// The saved upgrade count selects the price tier, so the count is bumped before
				// the price is recomputed for the next purchase.
				PlayerPrefs.SetInt("pow3", PlayerPrefs.GetInt("pow3") + 1);
				PriceUpgratePow();
				text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
			}
			break;
		case 2:
			if (coinOfPlayer >= priceUpgradeGunLaze)
			{
				PlayerPrefs.SetInt("coinofplayer", coinOfPlayer - priceUpgradeGunLaze);
				textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
				PlayerPrefs.SetInt("damagelaze", PlayerPrefs.GetInt("damagelaze", dataBulletLaze.damage) + (int)(dataBulletLaze.damage * 0.5f));
				PlayerPrefs.SetInt("capacitylaze", PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze) + dataPlayer.capacityLaze);
				ShowDataLaze();
				PlayerPrefs.SetInt("laze", PlayerPrefs.GetInt("laze") + 1);
				PriceUpgrateLaze();
				text_PriceUpgradeGun.text = priceUpgradeGunLaze.ToString();
			}
			break;
		case 3:
			if (coinOfPlayer >= priceUpgradeGunRocket)
			{
				PlayerPrefs.SetInt("coinofplayer", coinOfPlayer - priceUpgradeGunRocket);
				textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
				PlayerPrefs.SetInt("damagerocket", PlayerPrefs.GetInt("damagerocket", dataBulletRocket.damage) + (int)(dataBulletRocket.damage * 0.5f));
				PlayerPrefs.SetInt("capacityrocket", PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket) + dataPlayer.capacityRocket);
				ShowDataRocket();
				PlayerPrefs.SetInt("rocket", PlayerPrefs.GetInt("rocket") + 1);
				PriceUpgrateRocket();
				text_PriceUpgradeGun.text = priceUpgradeGunRocket.ToString();
			}
			break;
		}
	}

	private void ShowData3Pow()
	{
		// An unset key reads 0 here, so a never-upgraded gun shows the upgradeable branch. It
		// switches to Max once damage reaches three times the base, which takes four upgrades for
		// a base of 10 (10, 15, 20, 25, 30).
		if (PlayerPrefs.GetInt("damage3pow") < dataBullet3pow.damage * 3)
		{
			text_damage.text = PlayerPrefs.GetInt("damage3pow", dataBullet3pow.damage).ToString();
			text_DamageUp.text = ((int)(dataBullet3pow.damage * 0.5f)).ToString();
			text_FireRate.text = "Max";
			text_Capacity.text = PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow).ToString();
			text_CapacityUp.text = dataPlayer.capacity3Pow.ToString();
			// Damage bar is 0.2 plus 0.2 per half-base step above the base. For base 10 stored at
			// 15: 15 / 5 = 3, minus 2, gives 0.4; at 25 it gives 0.8.
			img_Damage.fillAmount = 0.2f + (PlayerPrefs.GetInt("damage3pow", dataBullet3pow.damage) / (dataBullet3pow.damage * 0.5f) - 2f) * 0.2f;
			// Both operands are int, so this is integer division: 60 / 20 = 3, giving 0.6.
			img_Capacity.fillAmount = 0.2f + (PlayerPrefs.GetInt("capacity3pow", dataPlayer.capacity3Pow) / dataPlayer.capacity3Pow - 1) * 0.2f;
			img_DamageUp.gameObject.SetActive(true);
			img_CapacityUp.gameObject.SetActive(true);
			but_UpgradeGun.gameObject.SetActive(true);
		}
		else
		{
			text_damage.text = PlayerPrefs.GetInt("damage3pow").ToString();
			text_DamageUp.text = string.Empty;
			text_FireRate.text = "Max";
			text_Capacity.text = PlayerPrefs.GetInt("capacity3pow").ToString();
			text_CapacityUp.text = string.Empty;
			img_Damage.fillAmount = 1f;
			img_Capacity.fillAmount = 1f;
			img_DamageUp.gameObject.SetActive(false);
			img_CapacityUp.gameObject.SetActive(false);
			but_UpgradeGun.gameObject.SetActive(false);
		}
	}

	private void ShowDataLaze()
	{
		// Same layout and thresholds as ShowData3Pow, using the laze keys and base values.
		if (PlayerPrefs.GetInt("damagelaze") < dataBulletLaze.damage * 3)
		{
			text_damage.text = PlayerPrefs.GetInt("damagelaze", dataBulletLaze.damage).ToString();
			text_DamageUp.text = ((int)(dataBulletLaze.damage * 0.5f)).ToString();
			text_FireRate.text = "Max";
			text_Capacity.text = PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze).ToString();
			text_CapacityUp.text = dataPlayer.capacityLaze.ToString();
			img_Damage.fillAmount = 0.2f + (PlayerPrefs.GetInt("damagelaze", dataBulletLaze.damage) / (dataBulletLaze.damage * 0.5f) - 2f) * 0.2f;
			img_Capacity.fillAmount = 0.2f + (PlayerPrefs.GetInt("capacitylaze", dataPlayer.capacityLaze) / dataPlayer.capacityLaze - 1) * 0.2f;
			img_DamageUp.gameObject.SetActive(true);
			img_CapacityUp.gameObject.SetActive(true);
			but_UpgradeGun.gameObject.SetActive(true);
		}
		else
		{
			text_damage.text = PlayerPrefs.GetInt("damagelaze").ToString();
			text_DamageUp.text = string.Empty;
			text_FireRate.text = "Max";
			text_Capacity.text = PlayerPrefs.GetInt("capacitylaze").ToString();
			text_CapacityUp.text = string.Empty;
			img_Damage.fillAmount = 1f;
			img_Capacity.fillAmount = 1f;
			img_DamageUp.gameObject.SetActive(false);
			img_CapacityUp.gameObject.SetActive(false);
			but_UpgradeGun.gameObject.SetActive(false);
		}
	}

	private void ShowDataRocket()
	{
		// Same layout and thresholds as ShowData3Pow, using the rocket keys and base values.
		if (PlayerPrefs.GetInt("damagerocket") < dataBulletRocket.damage * 3)
		{
			text_damage.text = PlayerPrefs.GetInt("damagerocket", dataBulletRocket.damage).ToString();
			text_DamageUp.text = ((int)(dataBulletRocket.damage * 0.5f)).ToString();
			text_FireRate.text = "Max";
			text_Capacity.text = PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket).ToString();
			text_CapacityUp.text = dataPlayer.capacityRocket.ToString();
			img_Damage.fillAmount = 0.2f + (PlayerPrefs.GetInt("damagerocket", dataBulletRocket.damage) / (dataBulletRocket.damage * 0.5f) - 2f) * 0.2f;
			img_Capacity.fillAmount = 0.2f + (PlayerPrefs.GetInt("capacityrocket", dataPlayer.capacityRocket) / dataPlayer.capacityRocket - 1) * 0.2f;
			img_DamageUp.gameObject.SetActive(true);
			img_CapacityUp.gameObject.SetActive(true);
			but_UpgradeGun.gameObject.SetActive(true);
		}
		else
		{
			text_damage.text = PlayerPrefs.GetInt("damagerocket").ToString();
			text_DamageUp.text = string.Empty;
			text_FireRate.text = "Max";
			text_Capacity.text = PlayerPrefs.GetInt("capacityrocket").ToString();
			text_CapacityUp.text = string.Empty;
			img_Damage.fillAmount = 1f;
			img_Capacity.fillAmount = 1f;
			img_DamageUp.gameObject.SetActive(false);
			img_CapacityUp.gameObject.SetActive(false);
			but_UpgradeGun.gameObject.SetActive(false);
		}
	}

	private void PriceUpgratePow()
	{
		// The price doubles per saved upgrade. A count outside 0 to 3 keeps the price set last, so
		// after the fourth purchase the 6400 tier stays.
		switch (PlayerPrefs.GetInt("pow3"))
		{
		case 0:
			priceUpgradeGun3Pow = 800;
			break;
		case 1:
			priceUpgradeGun3Pow = 1600;
			break;
		case 2:
			priceUpgradeGun3Pow = 3200;
			break;
		case 3:
			priceUpgradeGun3Pow = 6400;
			break;
		}
	}

	private void PriceUpgrateLaze()
	{
		switch (PlayerPrefs.GetInt("laze"))
		{
		case 0:
			priceUpgradeGunLaze = 2500;
			break;
		case 1:
			priceUpgradeGunLaze = 5000;
			break;
		case 2:
			priceUpgradeGunLaze = 10000;
			break;
		case 3:
			priceUpgradeGunLaze = 20000;
			break;
		}
	}

	private void PriceUpgrateRocket()
	{
		switch (PlayerPrefs.GetInt("rocket"))
		{
		case 0:
			priceUpgradeGunRocket = 1200;
			break;
		case 1:
			priceUpgradeGunRocket = 2400;
			break;
		case 2:
			priceUpgradeGunRocket = 4800;
			break;
		case 3:
			priceUpgradeGunRocket = 9600;
			break;
		}
	}

	public void ButClosePanelUpgrade()
	{
		audioButton.Play();
		panel_Upgrade.SetActive(false);
	}

	/// <summary>
	/// Called per enemy kill. Drops trigger on multiples of the kill count, and several can fire on
	/// one kill: kill 24 matches 8, 3 and 2, while kill 88 matches 8, 11 and 2.
	/// </summary>
	public static void SpawnItem(Vector3 posSpawn, bool dieByKnife)
	{
		totalEnemyDie++;
		if (dieByKnife)
		{
			totalEnemyDieByKife++;
		}
		if (totalEnemyDie % 8 == 0)
		{
			// Random.Range with ints excludes the max, so typeItem is 1 to 4; type 5 is reserved
			// for the drop every 11th kill.
			int typeItem = UnityEngine.Random.Range(1, 5);
			GameObject item = ObjectPool.instance.GetObjectForType("Item", false, posSpawn, Vector3.zero);
			// When the pool returns null, the drop is skipped.
			if (item != null)
			{
				item.GetComponent<ItemControl>().typeItem = typeItem;
				item.GetComponent<ItemControl>().SetTypeItem();
			}
		}
		if (totalEnemyDie % 11 == 0)
		{
			GameObject healItem = ObjectPool.instance.GetObjectForType("Item", false, posSpawn, Vector3.zero);
			if (healItem != null)
			{
				healItem.GetComponent<ItemControl>().typeItem = 5;
				healItem.GetComponent<ItemControl>().SetTypeItem();
			}
		}
		if (totalEnemyDie % 5 == 0)
		{
			ObjectPool.instance.GetObjectForType("Item_Vang", false, posSpawn, Vector3.zero);
		}
		if (totalEnemyDie % 3 == 0)
		{
			ObjectPool.instance.GetObjectForType("Item_Bac", false, posSpawn, Vector3.zero);
		}
		if (totalEnemyDie % 2 == 0)
		{
			ObjectPool.instance.GetObjectForType("Item_Dong", false, posSpawn, Vector3.zero);
		}
	}
}
