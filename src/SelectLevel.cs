/*
 * Runs the level-select menu: it shows coins, unlocked level buttons, the character picker, the
 * gun upgrade shop, settings toggles and a rewarded-video gift, and then loads the chosen level's
 * scene. Start seeds shared state first: it fills the static condition table, restores the
 * equipped character, gives first-run coins and requests an ad before hooking its events. Coins,
 * unlocked levels, upgrade counts and upgraded stats live in PlayerPrefs, so every purchase writes
 * there and the labels reread it. Static fields such as level, charIsSelected, currentMap and the
 * sound flags carry the player's choices to other scenes through a scene load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DanielLochner.Assets.SimpleSideMenu;
using UnityEngine.SceneManagement;
using System.Security.Cryptography;
using Spine.Unity;
using System;
using GoogleMobileAds.Api;

public class SelectLevel : MonoBehaviour
{
    /// <summary>
    /// Stat sources for the three characters; health and fire rate come from here, while the damage
    /// figure shown in the picker is fixed text per character.
    /// </summary>
    public PlayerData dataChar1;
    public PlayerData dataChar2;
    public PlayerData dataChar3;
    public SkeletonGraphic skeletonGraphic;
    /// <summary>
    /// Base damage values for the three guns; each upgrade adds half of the base, and three times
    /// the base is the cap.
    /// </summary>
    public Bullet3PowData dataBullet3pow;
    public BulletLazeData dataBulletLaze;
    public BulletRocketData dataBulletRocket;

    public GameObject panel_SelectChar;
    public GameObject panel_Setting;
    public GameObject panel_Upgrade;
    public GameObject but_NextMap;
    public GameObject but_PreviousMap;
    public GameObject panel_ShowInfo;

    public Sprite spriteOnSound;
    public Sprite spriteOffSound;
    public Image imgButtonSound;
    public Image imgButtonSoundEffect;
    public Text textLevel;
    /// <summary>
    /// One image per level in play order; index i is level i + 1, and Start lights and enables the
    /// buttons up to the passed count.
    /// </summary>
    public Image[] imgButSelectLevel;
    /// <summary>
    /// Static, so the choice lasts across scene loads for the session; it is not written to
    /// PlayerPrefs here.
    /// </summary>
    public static bool sound = true;
    public static bool soundEffect = true;
    public ConditionData[] dataCondition;
    /// <summary>
    /// Static copy of dataCondition set in Start, so the static GetCondition can read it without an
    /// instance; it is null until a SelectLevel has started.
    /// </summary>
    public static ConditionData[] dataConditionStatic;
    /// <summary>
    /// One-based level number picked last; it chooses both the condition row (level - 1) and the
    /// scene to load (level + 1).
    /// </summary>
    public static int level;

    public Sprite spriteButSelectLevelLight;
    public Sprite spriteButSelectLevelBossLight;
    public Text textCoinPlayer;
    public Text text_PriceUpgradeGun;
    /// <summary>
    /// Equipped character, 1 to 3, shared across scenes; 0 means none equipped yet, and
    /// ShowSelectChar turns it into 1.
    /// </summary>
    public static int charIsSelected;
    //-Upgrade Gun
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
    public Text text_Condition;
    public Button but_Char1;
    public Button but_Char2;
    public Button but_Char3;
    public Sprite sprite_Char1_dark;
    public Sprite sprite_Char1_light;
    public Sprite sprite_Char2_dark;
    public Sprite sprite_Char2_light;
    public Sprite sprite_Char3_dark;
    public Sprite sprite_Char3_light;
    public Text text_InfoChar;
    public AudioSource audioButton;
    public GameObject loading;
    public Image imgMap1;
    public Image imgMap2;
    public Image imgLoading;
    public GameObject panelReciveGift;
    public Text textInternet;
    public GameObject butFree;

    /// <summary>
    /// Map page shown, 1 to 5; static, so it stays after a scene reload along with the panel target
    /// it matches.
    /// </summary>
    public static int currentMap;
    /// <summary>
    /// Gun shown in the upgrade panel: 1 for the first gun, 2 for the laser entry, 3 for the rocket
    /// entry; the next and previous buttons cycle through them.
    /// </summary>
    private int typeGun;
    /// <summary>
    /// Width of one map page; page n sits at posStart minus (n - 1) times this vector.
    /// </summary>
    private Vector3 vectorMove;
    /// <summary>
    /// Price of the next upgrade for each gun, refilled by the PriceUpgrate methods from the stored
    /// upgrade count.
    /// </summary>
    private int priceUpgradeGun3Pow;
    private int priceUpgradeGunLaze;
    private int priceUpgradeGunRocket;
    /// <summary>
    /// Coin balance read from PlayerPrefs at the start of each purchase.
    /// </summary>
    private int coinOfPlayer;
    private AudioSource audioSource;
    /// <summary>
    /// Character highlighted in the picker; only ButEquip copies it into charIsSelected, and a
    /// locked character never sets it.
    /// </summary>
    private int selectChar;

    /// <summary>
    /// Reward video singleton; RequestRewardBasedVideo sets it, so it must run before EventAds
    /// subscribes to it.
    /// </summary>
    private RewardBasedVideoAd rewardBasedVideo;

    void Start()
    {
        // Must come before any level button press, because GetCondition reads the static table.
        dataConditionStatic = dataCondition;
        ShowSelectChar();
        vectorMove = new Vector3(1280, 0, 0);
        // A first run, with no coin key yet, starts the player with 1000 coins.
        if (!PlayerPrefs.HasKey("coinofplayer"))
        {
            PlayerPrefs.SetInt("coinofplayer", 1000);
        }

        textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
        // Takes the first AudioSource found in the scene as the music source that ButControlSound
        // starts and stops.
        audioSource = FindObjectOfType(typeof(AudioSource)) as AudioSource;
        
        // Matches both toggle icons to the static flags, which may have been changed in an earlier
        // visit to this scene.
        if (sound == false)
        {
            imgButtonSound.sprite = spriteOffSound;
        }
        else if (sound == true)
        {
            imgButtonSound.sprite = spriteOnSound;
        }

        if (soundEffect == false)
        {
            imgButtonSoundEffect.sprite = spriteOffSound;
        }
        else if (soundEffect == true)
        {
            imgButtonSoundEffect.sprite = spriteOnSound;
        }
        //Select level
        for (int i = 0; i < PlayerPrefs.GetInt("levelpassed", 1); i++)
        {
            // Every fifth level gets the boss sprite; with levelpassed 6, indexes 0 to 5 light up
            // and only index 4 (level 5) uses the boss sprite.
            if ((i + 1) % 5 == 0)
            {
                imgButSelectLevel[i].sprite = spriteButSelectLevelBossLight;
            }
            else
            {
                imgButSelectLevel[i].sprite = spriteButSelectLevelLight;
            }
            // Only buttons up to the passed count are enabled here; the rest keep whatever state
            // the scene gave them.
            imgButSelectLevel[i].gameObject.GetComponent<Button>().enabled = true;
        }
        // The banner is shown only when the device reports local-area-network reachability.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            AdsController.Instance.ShowBanner();
        }

        // Loads an ad first, because EventAds subscribes on the instance this call stores.
        RequestRewardBasedVideo();
        EventAds();
    }
    /// <summary>
    /// Hooks each rewardBasedVideo event to its handler; only the rewarded, closed and
    /// left-application handlers do anything.
    /// </summary>
    private void EventAds()
    {
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }

    /// <summary>
    /// The video plugin outlives this scene, so its handlers are unhooked when the menu is left;
    /// the next menu hooks its own.
    /// </summary>
    private void OnDisable()
    {
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
    }

    private void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    private void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    private void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Grants 100 coins straight into PlayerPrefs, then asks for the next video so the gift can
        // be used again.
        PlayerPrefs.SetInt("coinofplayer", PlayerPrefs.GetInt("coinofplayer") + 100);
        RequestRewardBasedVideo();
    }

    private void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Closing an ad requests a new one, whether or not it paid a reward.
        RequestRewardBasedVideo();
    }

    private void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        // Refreshes the coin label from PlayerPrefs, which is where the reward handler adds the
        // coins.
        textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
    }

    /// <summary>
    /// Stores the singleton and starts loading an ad with an empty request; IsLoaded in
    /// ButReciveGift reports when it is ready.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), "ca-app-pub-3940256099942544/5224354917");
    }

    //Tab on character tap in selectchar panel
    private void ShowSelectChar()
    {
        switch (charIsSelected)
        {
            case 0:
                charIsSelected = 1;
                selectChar = 1;
                but_Char1.GetComponent<Image>().sprite = sprite_Char1_light;
                but_Char2.GetComponent<Image>().sprite = sprite_Char2_dark;
                but_Char3.GetComponent<Image>().sprite = sprite_Char3_dark;
                text_InfoChar.text = "Health: " + dataChar1.health + "\nDamage: 6" + "\nFireRate: " + dataChar1.fireRateAk;
                break;
            case 1:
                but_Char1.GetComponent<Image>().sprite = sprite_Char1_light;
                but_Char2.GetComponent<Image>().sprite = sprite_Char2_dark;
                but_Char3.GetComponent<Image>().sprite = sprite_Char3_dark;
                text_InfoChar.text = "Health: " + dataChar1.health + "\nDamage: 6" + "\nFireRate: " + dataChar1.fireRateAk;
                break;
            case 2:
                but_Char1.GetComponent<Image>().sprite = sprite_Char1_dark;
                but_Char2.GetComponent<Image>().sprite = sprite_Char2_light;
                but_Char3.GetComponent<Image>().sprite = sprite_Char3_dark;
                text_InfoChar.text = "Health: " + dataChar2.health +"\nDamage: 8" + "\nFireRate: " + dataChar2.fireRateAk;
                break;
            case 3:
                but_Char1.GetComponent<Image>().sprite = sprite_Char1_dark;
                but_Char2.GetComponent<Image>().sprite = sprite_Char2_dark;
                but_Char3.GetComponent<Image>().sprite = sprite_Char3_light;
                text_InfoChar.text = "Health: " + dataChar3.health + "\nDamage: 10" + "\nFireRate: " + dataChar3.fireRateAk;
                break;
        }
        // The panel opens on the equipped character, so Equip without a tap keeps it.
        selectChar = charIsSelected;
    }

    /// <summary>
    /// Moves the level panel one page right by setting the shared target that MovePanelSelectLevel
    /// moves toward; from page 2 to 3 the target becomes posStart - (2560, 0, 0). Leaving page 1
    /// shows the previous button and reaching page 5 hides the next button; other values do
    /// nothing.
    /// </summary>
    public void ButNextMap()
    {
        audioButton.Play();
        switch (currentMap)
        {
            case 1:
                currentMap = 2;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 1;
                but_PreviousMap.SetActive(true);
                break;
            case 2:
                currentMap = 3;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 2;
                break;
            case 3:
                currentMap = 4;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 3;
                break;
            case 4:
                currentMap = 5;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 4;
                but_NextMap.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Mirror of ButNextMap: goes one page back, shows the next button again when leaving page 5,
    /// and hides the previous button when back on page 1.
    /// </summary>
    public void ButPreviousMap()
    {
        audioButton.Play();
        switch (currentMap)
        {
            case 2:
                currentMap = 1;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart;
                but_PreviousMap.SetActive(false);
                break;
            case 3:
                currentMap = 2;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 1;
                break;
            case 4:
                currentMap = 3;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 2;
                break;
            case 5:
                currentMap = 4;
                MovePanelSelectLevel.target = MovePanelSelectLevel.posStart - vectorMove * 3;
                but_NextMap.SetActive(true);
                break;
        }
    }

    public void ButSetting()
    {
        audioButton.Play();
        panel_Setting.SetActive(true);
    }

    public void ButClosePanelSetting()
    {
        audioButton.Play();
        panel_Setting.SetActive(false);
    }

    /// <summary>
    /// Flips the music flag and starts or stops the AudioSource found in Start, so the music goes
    /// on or off at once.
    /// </summary>
    public void ButControlSound()
    {
        audioButton.Play();
        if (sound == false)
        {
            sound = true;
            audioSource.Play();
            imgButtonSound.sprite = spriteOnSound;
        }
        else if (sound == true)
        {
            sound = false;
            audioSource.Stop();
            imgButtonSound.sprite = spriteOffSound;
        }
    }

    /// <summary>
    /// Only flips the effects flag and its icon; nothing in this method mutes or plays an effect.
    /// </summary>
    public void ButControlSoundEffect()
    {
        audioButton.Play();
        if (soundEffect == false)
        {
            soundEffect = true;
            imgButtonSoundEffect.sprite = spriteOnSound;
        }
        else if (soundEffect == true)
        {
            soundEffect = false;
            imgButtonSoundEffect.sprite = spriteOffSound;
        }
    }

    public void ButSelectChar()
    {
        audioButton.Play();
        panel_SelectChar.SetActive(true);
    }

    /// <summary>
    /// Character 1 needs no unlock check, so a tap always selects it.
    /// </summary>
    public void ButChar1()
    {
        audioButton.Play();
        but_Char1.GetComponent<Image>().sprite = sprite_Char1_light;
        but_Char2.GetComponent<Image>().sprite = sprite_Char2_dark;
        but_Char3.GetComponent<Image>().sprite = sprite_Char3_dark;
        selectChar = 1;
        text_InfoChar.text = "Health: " + dataChar1.health + "\nDamage: 6" + "\nFireRate: " + dataChar1.fireRateAk;
    }

    public void ButChar2()
    {
        audioButton.Play();
        but_Char1.GetComponent<Image>().sprite = sprite_Char1_dark;
        but_Char2.GetComponent<Image>().sprite = sprite_Char2_light;
        but_Char3.GetComponent<Image>().sprite = sprite_Char3_dark;
        // Character 2 can be chosen only if its PlayerPrefs key exists, whatever value it holds;
        // when locked, selectChar stays as it was, so ButEquip keeps the earlier pick.
        if (PlayerPrefs.HasKey("char2"))
        {
            selectChar = 2;
            text_InfoChar.text = "Health: " + dataChar2.health + "\nDamage: 8" + "\nFireRate: " + dataChar2.fireRateAk;
        }
        else
        {
            text_InfoChar.text = " You are not allowed to use";
        }
    }

    public void ButChar3()
    {
        audioButton.Play();
        but_Char1.GetComponent<Image>().sprite = sprite_Char1_dark;
        but_Char2.GetComponent<Image>().sprite = sprite_Char2_dark;
        but_Char3.GetComponent<Image>().sprite = sprite_Char3_light;
        // Same unlock rule as character 2, using the key for character 3.
        if (PlayerPrefs.HasKey("char3"))
        {
            selectChar = 3;
            text_InfoChar.text = "Health: " + dataChar3.health + "\nDamage: 10" + "\nFireRate: " + dataChar3.fireRateAk;
        }
        else
        {
            text_InfoChar.text = " You are not allowed to use";
        }
    }
    //Char in selectchar panel was equips
    public void ButEquip()
    {
        audioButton.Play();
        // Publishes the pick to the static field that other scenes read; closing the panel without
        // Equip leaves the equipped character unchanged.
        charIsSelected = selectChar;
        panel_SelectChar.SetActive(false);
    }

    public void ButClosePanelSelectChar()
    {
        audioButton.Play();
        panel_SelectChar.SetActive(false);
    }

    /// <summary>
    /// Opens the shop on the first gun each time: it refreshes that gun's price, sets typeGun to 1
    /// and draws its looping Spine effect, name image and stats.
    /// </summary>
    public void ButUpgrade()
    {
        audioButton.Play();
        PriceUpgratePow();
        panel_Upgrade.SetActive(true);
        typeGun = 1;
        skeletonGraphic.AnimationState.SetAnimation(0, "3pow_effect", true);
        img_NameGun.sprite = sprite_HeckerKnoch;
        text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
        ShowData3Pow();
    }

    /// <summary>
    /// Cycles 1 to 2 to 3 and back to 1, recomputing the price from the stored count before drawing
    /// the gun, so the label always matches that count.
    /// </summary>
    public void ButNextGun()
    {
        audioButton.Play();
        switch (typeGun)
        {
            case 1:
                typeGun = 2;
                PriceUpgrateLaze();
                skeletonGraphic.AnimationState.SetAnimation(0, "laze_effect2", true);
                img_NameGun.sprite = sprite_Laze;
                text_PriceUpgradeGun.text = priceUpgradeGunLaze.ToString();
                ShowDataLaze();
                break;
            case 2:
                typeGun = 3;
                PriceUpgrateRocket();
                skeletonGraphic.AnimationState.SetAnimation(0, "rocket_effect", true);
                img_NameGun.sprite = sprite_AT4;
                text_PriceUpgradeGun.text = priceUpgradeGunRocket.ToString();
                ShowDataRocket();
                break;
            case 3:
                typeGun = 1;
                PriceUpgratePow();
                skeletonGraphic.AnimationState.SetAnimation(0, "3pow_effect", true);
                img_NameGun.sprite = sprite_HeckerKnoch;
                text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
                ShowData3Pow();
                break;
        }
        
    }

    /// <summary>
    /// Reverse of ButNextGun: 1 goes to 3, 3 to 2 and 2 to 1.
    /// </summary>
    public void ButPreviousGun()
    {
        audioButton.Play();
        switch (typeGun)
        {
            case 1:
                typeGun = 3;
                PriceUpgrateRocket();
                skeletonGraphic.AnimationState.SetAnimation(0, "rocket_effect", true);
                img_NameGun.sprite = sprite_AT4;
                text_PriceUpgradeGun.text = priceUpgradeGunRocket.ToString();
                ShowDataRocket();
                break;
            case 2:
                typeGun = 1;
                PriceUpgratePow();
                skeletonGraphic.AnimationState.SetAnimation(0, "3pow_effect", true);
                img_NameGun.sprite = sprite_HeckerKnoch;
                text_PriceUpgradeGun.text = priceUpgradeGun3Pow.ToString();
                ShowData3Pow();
                break;
            case 3:
                typeGun = 2;
                PriceUpgrateLaze();
                skeletonGraphic.AnimationState.SetAnimation(0, "laze_effect2", true);
                img_NameGun.sprite = sprite_Laze;
                text_PriceUpgradeGun.text = priceUpgradeGunLaze.ToString();
                ShowDataLaze();
                break;
        }
    }

    /// <summary>
    /// Buys one upgrade for the shown gun if the stored coins cover its price; with too few coins
    /// nothing changes and there is no message. A purchase takes the price, adds half the base
    /// damage (cast to int) and one base capacity from dataChar1, raises the upgrade count, then
    /// recomputes the price so the label shows the next tier.
    /// </summary>
    public void ButUpgradeGun()
    {
        audioButton.Play();
        coinOfPlayer = PlayerPrefs.GetInt("coinofplayer");
        switch (typeGun)
        {
            case 1:
                if (coinOfPlayer >= priceUpgradeGun3Pow)
                {
                    PlayerPrefs.SetInt("coinofplayer", coinOfPlayer - priceUpgradeGun3Pow);
                    textCoinPlayer.text = PlayerPrefs.GetInt("coinofplayer").ToString();
                    // With base damage 10, an unset key reads as 10 and becomes 15, then 20, 25
                    // and 30; at 30, three times the base, ShowData3Pow hides the button after the
                    // fourth purchase.
                    PlayerPrefs.SetInt("damage3pow", PlayerPrefs.GetInt("damage3pow", dataBullet3pow.damage) + (int)(dataBullet3pow.damage * 0.5f));
                    // Capacity grows by the first character's base capacity for this gun, whatever
                    // character is equipped.
                    PlayerPrefs.SetInt("capacity3pow", PlayerPrefs.GetInt("capacity3pow", dataChar1.capacity3Pow) + dataChar1.capacity3Pow);
                    ShowData3Pow();
                    // The count is what PriceUpgratePow reads, so it must rise before the price is
                    // recomputed below.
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
                    PlayerPrefs.SetInt("capacitylaze", PlayerPrefs.GetInt("capacitylaze", dataChar1.capacityLaze) + dataChar1.capacityLaze);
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
                    PlayerPrefs.SetInt("capacityrocket", PlayerPrefs.GetInt("capacityrocket", dataChar1.capacityRocket) + dataChar1.capacityRocket);
                    ShowDataRocket();
                    PlayerPrefs.SetInt("rocket", PlayerPrefs.GetInt("rocket") + 1);
                    PriceUpgrateRocket();
                    text_PriceUpgradeGun.text = priceUpgradeGunRocket.ToString();
                }
                break;
        }
    }

    /// <summary>
    /// Draws the first gun's stats; both branches write the same fields, so the shared labels never
    /// keep values from another gun. The cap test reads the damage key with no default, so before
    /// the first upgrade it sees 0 and takes the upgradable branch.
    /// </summary>
    private void ShowData3Pow()
    {
        if (PlayerPrefs.GetInt("damage3pow") < dataBullet3pow.damage * 3)
        {
            text_damage.text = PlayerPrefs.GetInt("damage3pow", dataBullet3pow.damage).ToString();
            text_DamageUp.text = ((int)(dataBullet3pow.damage * 0.5f)).ToString();
            text_FireRate.text = "Max";
            text_Capacity.text = PlayerPrefs.GetInt("capacity3pow", dataChar1.capacity3Pow).ToString();
            text_CapacityUp.text = dataChar1.capacity3Pow.ToString();
            // Maps damage to fifths of the bar: damage / (half base) - 2 counts the upgrades, so
            // with base 10, damage 10 gives 0.2, 20 gives 0.6 and 25 gives 0.8; the full bar comes
            // from the other branch.
            img_Damage.fillAmount = 0.2f + (PlayerPrefs.GetInt("damage3pow", dataBullet3pow.damage) / (dataBullet3pow.damage * 0.5f) - 2) * 0.2f;
            // Integer division: capacity / base - 1 is the upgrade count, so two times the base
            // gives 0.2 + 0.2 = 0.4.
            img_Capacity.fillAmount = 0.2f + (PlayerPrefs.GetInt("capacity3pow", dataChar1.capacity3Pow) / dataChar1.capacity3Pow - 1) * 0.2f;
            img_DamageUp.gameObject.SetActive(true);
            img_CapacityUp.gameObject.SetActive(true);
            but_UpgradeGun.gameObject.SetActive(true);
        }
        else
        {
            // At the cap, stored values are shown without the up labels and the upgrade button is
            // hidden, which blocks further purchases of this gun.
            text_damage.text = PlayerPrefs.GetInt("damage3pow").ToString();
            text_DamageUp.text = string.Empty;
            text_FireRate.text = "Max";
            text_Capacity.text = PlayerPrefs.GetInt("capacity3pow").ToString();
            text_CapacityUp.text = string.Empty;
            img_Damage.fillAmount = 1;
            img_Capacity.fillAmount = 1;
            img_DamageUp.gameObject.SetActive(false);
            img_CapacityUp.gameObject.SetActive(false);
            but_UpgradeGun.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same layout and bar math as ShowData3Pow, using the laser entry's keys and base values.
    /// </summary>
    private void ShowDataLaze()
    {
        if (PlayerPrefs.GetInt("damagelaze") < dataBulletLaze.damage * 3)
        {
            text_damage.text = PlayerPrefs.GetInt("damagelaze", dataBulletLaze.damage).ToString();
            text_DamageUp.text = ((int)(dataBulletLaze.damage * 0.5f)).ToString();
            text_FireRate.text = "Max";
            text_Capacity.text = PlayerPrefs.GetInt("capacitylaze", dataChar1.capacityLaze).ToString();
            text_CapacityUp.text = dataChar1.capacityLaze.ToString();
            img_Damage.fillAmount = 0.2f + (PlayerPrefs.GetInt("damagelaze", dataBulletLaze.damage) / (dataBulletLaze.damage * 0.5f) - 2) * 0.2f;
            img_Capacity.fillAmount = 0.2f + (PlayerPrefs.GetInt("capacitylaze", dataChar1.capacityLaze) / dataChar1.capacityLaze - 1) * 0.2f;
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
            img_Damage.fillAmount = 1;
            img_Capacity.fillAmount = 1;
            img_DamageUp.gameObject.SetActive(false);
            img_CapacityUp.gameObject.SetActive(false);
            but_UpgradeGun.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same layout and bar math as ShowData3Pow, using the rocket entry's keys and base values.
    /// </summary>
    private void ShowDataRocket()
    {
        if (PlayerPrefs.GetInt("damagerocket") < dataBulletRocket.damage * 3)
        {
            text_damage.text = PlayerPrefs.GetInt("damagerocket", dataBulletRocket.damage).ToString();
            text_DamageUp.text = ((int)(dataBulletRocket.damage * 0.5f)).ToString();
            text_FireRate.text = "Max";
            text_Capacity.text = PlayerPrefs.GetInt("capacityrocket", dataChar1.capacityRocket).ToString();
            text_CapacityUp.text = dataChar1.capacityRocket.ToString();
            img_Damage.fillAmount = 0.2f + (PlayerPrefs.GetInt("damagerocket", dataBulletRocket.damage) / (dataBulletRocket.damage * 0.5f) - 2) * 0.2f;
            img_Capacity.fillAmount = 0.2f + (PlayerPrefs.GetInt("capacityrocket", dataChar1.capacityRocket) / dataChar1.capacityRocket - 1) * 0.2f;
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
            img_Damage.fillAmount = 1;
            img_Capacity.fillAmount = 1;
            img_DamageUp.gameObject.SetActive(false);
            img_CapacityUp.gameObject.SetActive(false);
            but_UpgradeGun.gameObject.SetActive(false);
        }
    }

    public void ButClosePanelUpgrade()
    {
        audioButton.Play();
        panel_Upgrade.SetActive(false);
    }

    /// <summary>
    /// Price doubles per purchase: 800, 1600, 3200, 6400 for counts 0 to 3; a count above 3 matches
    /// no case and leaves the field as it was.
    /// </summary>
    private void PriceUpgratePow()
    {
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

    /// <summary>
    /// Laser entry prices for counts 0 to 3: 2500, 5000, 10000, 20000; other counts leave the field
    /// unchanged.
    /// </summary>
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

    /// <summary>
    /// Rocket entry prices for counts 0 to 3: 1200, 2400, 4800, 9600; other counts leave the field
    /// unchanged.
    /// </summary>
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

    /// <summary>
    /// Only plays the click and writes a log line.
    /// </summary>
    public void ButLeaderbroad()
    {
        audioButton.Play();
        Debug.Log("Button Leaderbroad duoc goi");
    }

    /// <summary>
    /// Copies row level (zero-based) of the static table into ControlCondition's static fields,
    /// where the loaded level reads its win conditions. Callers pass the one-based level minus one,
    /// so level 1 reads row 0; a row past the table throws.
    /// </summary>
    public static void GetCondition(int level)
    {
        ControlCondition.conditionText = dataConditionStatic[level].textCondition_Public;
        ControlCondition.condition_CheckKillEnemy = dataConditionStatic[level].checkKillEnemy;
        ControlCondition.condition_PercentKillEnemy = dataConditionStatic[level].percentKillEnemy;
        ControlCondition.condition_CheckTime = dataConditionStatic[level].checkTime;
        ControlCondition.condition_Time = dataConditionStatic[level].time_Public;
        ControlCondition.condition_CheckHealth = dataConditionStatic[level].checkHealth;
        ControlCondition.condition_PercentHealth = dataConditionStatic[level].percentHealthRest;
        ControlCondition.condition_CheckEnemyDieByKnife = dataConditionStatic[level].checkEnemyDieByKnife;
        ControlCondition.condition_EnemyDieByKnife = dataConditionStatic[level].enemyDieByKnife;
        ControlCondition.condition_totalEnemy = dataConditionStatic[level].totalEnemy;
        ControlCondition.condition_CheckCompleteMission = dataConditionStatic[level].checkCompleteMission;
        ControlCondition.condition_CheckUseGrenade = dataConditionStatic[level].checkUseGrenade;
        ControlCondition.condition_UseGrenade = dataConditionStatic[level].useGrenade;
        ControlCondition.boss = dataConditionStatic[level].boss;
        ControlCondition.condition_CheckCoinReceive = dataConditionStatic[level].checkCoinReceive;
        ControlCondition.condition_CoinReceive = dataConditionStatic[level].coinReceive;
        ControlCondition.condition_CheckRescueHostage = dataConditionStatic[level].checkRescueHostage;
    }

    public void ButClosePanelShowInfo()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(false);
    }

    /// <summary>
    /// Every level button follows this pattern: set the one-based level, show it and its condition
    /// text, then load the conditions for row level - 1 before ButStart is pressed.
    /// </summary>
    public void ButSelectMap1_Level1()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 1;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[0].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap1_Level2()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 2;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[1].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap1_Level3()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 3;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[2].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap1_Level4()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 4;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[3].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap1_Level5()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 5;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[4].textCondition_Public;
        GetCondition(level - 1);
    }

    /// <summary>
    /// The second map continues the numbering, so its first button is level 6 and row 5.
    /// </summary>
    public void ButSelectMap2_Level1()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 6;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[5].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap2_Level2()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 7;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[6].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap2_Level3()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 8;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[7].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap2_Level4()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 9;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[8].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap2_Level5()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 10;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[9].textCondition_Public;
        GetCondition(level - 1);
    }

    /// <summary>
    /// The third map covers levels 11 to 15 and rows 10 to 14.
    /// </summary>
    public void ButSelectMap3_Level1()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 11;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[10].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap3_Level2()
    {
        audioButton.Play();
       
        panel_ShowInfo.SetActive(true);
        level = 12;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[11].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap3_Level3()
    {
        audioButton.Play();
        
        panel_ShowInfo.SetActive(true);
        level = 13;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[12].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap3_Level4()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
      
        level = 14;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[13].textCondition_Public;
        GetCondition(level - 1);
    }

    public void ButSelectMap3_Level5()
    {
        audioButton.Play();
        panel_ShowInfo.SetActive(true);
        level = 15;
        textLevel.text = level.ToString();
        text_Condition.text = dataCondition[14].textCondition_Public;
        GetCondition(level - 1);
    }

    /// <summary>
    /// Clears the game-over flag before the level loads, then starts the load and hides the banner.
    /// </summary>
    public void ButStart()
    {
        audioButton.Play();
        GameController.gameEnd = false;
        StartCoroutine(LoadingMap());
        AdsController.Instance.HideBanner();
    }

    /// <summary>
    /// Shows the loading screen with the map 1 image for levels 1 to 5 and the map 2 image for
    /// levels 6 to 10; levels above 10 get neither. Scene index is level + 1, so level 1 loads
    /// build scene 2.
    /// </summary>
    IEnumerator LoadingMap()
    {
        loading.SetActive(true);
        if (level <= 5)
        {
            imgMap1.gameObject.SetActive(true);
        }

        if (level > 5 && level <= 10)
        {
            imgMap2.gameObject.SetActive(true);
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(level + 1);
        // Holds activation so the bar can fill; Unity reports progress up to 0.9 while activation
        // is held, so the loop ends there and the scene is then allowed to switch.
        async.allowSceneActivation = false;
        while (async.progress < 0.9f)
        {
            imgLoading.fillAmount = async.progress;
            yield return null;
        }
        async.allowSceneActivation = true;

    }

    /// <summary>
    /// Hides the banner and goes back to build scene 0.
    /// </summary>
    public void ButBack()
    {
        AdsController.Instance.HideBanner();
        audioButton.Play();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Shows the gift panel and offers the free button only if an ad is already loaded; otherwise
    /// it shows a notice and requests one, so a later try may succeed.
    /// </summary>
    public void ButReciveGift()
    {
        panelReciveGift.SetActive(true);
        if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            butFree.SetActive(true);
        }
        else
        {
            butFree.SetActive(false);
            textInternet.text = "Not videos ads loaded";
            textInternet.gameObject.SetActive(true);
            RequestRewardBasedVideo();
        }
    }

    /// <summary>
    /// Hides the notice as well, so it is not left showing the next time the panel opens.
    /// </summary>
    public void ButBackPanelReciveGift()
    {
        textInternet.gameObject.SetActive(false);
        panelReciveGift.SetActive(false);
    }

    /// <summary>
    /// Gives the free gift only on local-area-network reachability and only after the "time"
    /// cooldown has run out, that is, when the remaining minutes are zero or less. It calls a
    /// static Android Java method to show the video, then saves a moment two hours from now, which
    /// starts the next cooldown.
    /// </summary>
    public void ButFreeGift()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            if (DateTimeUtils.GetInstance().GetDurationMinute("time") <= 0)
            {
                AndroidJavaClass cls_player = new AndroidJavaClass("com.brataro.metalw.Rmet");
                cls_player.CallStatic("onShowVideo");
                DateTime date = DateTime.Now.AddHours(2);
                DateTimeUtils.GetInstance().PutDateTime(date, "time");
            }
            else
            {
                textInternet.gameObject.SetActive(true);
                textInternet.text = "After 2 hours you can use this function";
            }
            
        }
        else
        {
            textInternet.gameObject.SetActive(true);
            textInternet.text = "No connection internet";
        }
    }
}
