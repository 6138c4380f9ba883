/*
 * Plays levels through the commands a player gives: "stick" directions, "press Class.Method" for
 * buttons and "wait" for game time. Results are read from the shown state, the found components
 * and PlayerPrefs. The tests cover the HUD, moving, jumping, the four guns, grenades, pick-ups,
 * kill drops, defeat, victory with its goals and bonus, pause, the in-level gun shop and the hint
 * arrow. They share static state such as GameController counters and PlayerPrefs, so the assembly
 * attribute turns off parallel runs.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    /// <summary>
    /// Drops a pick-up of that type where the player stands; the player takes it next frame.
    /// </summary>
    private static void PickUp(string prefab, int type = 0)
    {
        // The item comes from the pool at the player's own position. A type above 0 is set and
        // applied with SetTypeItem before the next frame. A type of 0 keeps the prefab's own kind,
        // which is how coins and the boss bomb are picked up.
        GameObject item = ObjectPool.instance.GetObjectForType(prefab, false, Play.Player.transform.position, Vector3.zero);
        if (type > 0)
        {
            item.GetComponent<ItemControl>().typeItem = type;
            item.GetComponent<ItemControl>().SetTypeItem();
        }
        Play.Do("wait 0.04");
    }

    [Fact]
    public void HudShowsTimeProgressHealthGrenadesAndAmmo()
    {
        Play.Level(1);
        Play.Do("wait 5", "stick right", "wait 1");
        string shown = Commands.Show();
        // Five seconds of waiting plus one of walking show as 00: 06, and the player starts with
        // five grenades.
        Assert.Contains("textTimePlay: 00: 06", shown);
        Assert.Contains("textTotalBoom: 5", shown);
        Assert.True(Play.Find<GameController>().sliderMap.value > 0.04f);
        // Losing 500 of the starting 5000 health leaves 0.90. The rocket pick-up fills ten
        // rockets, and one shot leaves 9 of 10, the other 0.90.
        Play.Player.TakeDamage(500);
        PickUp("Item", 3);
        Play.Do("press GameController.TryShoot", "wait 0.04");
        Assert.Contains("bars: imgHealth 0.90, img_CapacityBullet 0.90", Commands.Show());
    }

    [Fact]
    public void JoystickMovesFacesAimsSitsAndStops()
    {
        Play.Level(1);
        SkeletonAnimation skeleton = Play.Player.GetComponent<SkeletonAnimation>();
        Play.Do("stick right", "wait 1");
        Assert.Contains("facing right", Commands.Show());
        Assert.InRange(Play.Player.transform.position.x, 2.8f, 3);
        Play.Do("stick left", "wait 1");
        Assert.Contains("facing left", Commands.Show());
        Assert.InRange(Play.Player.transform.position.x, -0.2f, 0.2f);
        Play.Do("stick release", "stick down", "wait 0.5");
        Assert.Equal("sit", skeleton.AnimationState.GetCurrent(0).AnimationName);
        Assert.Equal(0, Play.Find<PlayerMoverment>().currentSpeed);
        Play.Do("stick release", "stick up", "wait 0.5");
        // The hand bone turns to 247 while the stick aims up and goes back to 165 once it is let
        // go.
        Assert.Equal(247, skeleton.Skeleton.FindBone("boneName_Hand").Rotation, 1);
        Play.Do("stick release", "wait 0.1");
        Assert.Equal(165, skeleton.Skeleton.FindBone("boneName_Hand").Rotation, 1);
        Assert.Equal("idle", skeleton.AnimationState.GetCurrent(0).AnimationName);
    }

    [Fact]
    public void JumpRisesAndLandsBackOnTheGround()
    {
        Play.Level(1);
        Play.Do("press GameController.Jump", "wait 0.5");
        Assert.True(Play.Player.transform.position.y > 2.5f);
        Play.Do("wait 1");
        Assert.Equal(0.8f, Play.Player.transform.position.y, 2);
        Assert.Equal(0, Play.Player.GetComponent<Rigidbody2D>().gravityScale);
        Assert.False(Play.Find<PlayerControlAnimation>().jumping);
    }

    [Fact]
    public void LaserHitsEnemiesAndBarriersAndRocketsFlyThreeAtATime()
    {
        Play.Level(1);
        EnemyHealth enemy = Play.Alone(Play.Enemy("EnemyRifle"));
        enemy.GetComponent<EnemyRifleControl>().enabled = false;
        enemy.transform.position = new Vector3(4, 0.8f, 0);
        PickUp("Item", 2);
        Play.Do("wait 0.1", "press GameController.TryShoot", "wait 0.04");
        // One laser shot leaves 58/60 of the rifle's health.
        Assert.Equal(58f / 60, enemy.percentHealth, 3);
        Assert.True(Play.Find<PlayerShoot>().gameObjectLaze.activeSelf);

        Play.Player.transform.position = new Vector3(42, 0.8f, 0);
        Play.Do("wait 0.2", "press GameController.TryShoot");
        Assert.Equal(1, Play.Named("Barrier").GetComponent<BarrierControl>().hitBullet);

        PickUp("Item", 3);
        Play.Do("wait 1", "press GameController.TryShoot", "wait 0.04");
        // One rocket shot puts three rockets in flight but uses only one of the ten, leaving 9.
        Assert.Equal(3, Play.Active("BulletRocket"));
        Assert.Equal(9, Play.Find<PlayerShoot>().capacityRocket);
    }

    [Fact]
    public void GunsCycleBothWaysAndTheLaserTurnsOff()
    {
        Play.Level(1);
        PlayerController controller = Play.Find<PlayerController>();
        Spine.Skeleton skeleton = Play.Player.GetComponent<SkeletonAnimation>().Skeleton;
        Play.Do("press GameController.TryNextGun");
        Assert.Equal(2, controller.currentGun);
        Assert.Equal("skin_3pow", skeleton.Skin);
        // Three more presses go from gun 2 to 3 to 4 and wrap to 1. Previous from gun 1 wraps to
        // gun 4, which wears the rocket skin.
        Play.Do("press GameController.TryNextGun", "press GameController.TryNextGun", "press GameController.TryNextGun");
        Assert.Equal(1, controller.currentGun);
        Play.Do("press GameController.TryPreviousGun");
        Assert.Equal(4, controller.currentGun);
        Assert.Equal("skin_rocket", skeleton.Skin);

        PickUp("Item", 2);
        Play.Do("press GameController.TryShoot");
        Assert.True(controller.gameObjectLaze.activeSelf);
        Play.Do("press GameController.OffLaze");
        Assert.False(controller.gameObjectLaze.activeSelf);
    }

    [Fact]
    public void GrenadeThrowsLowerTheSavedCountUntilNoneAreLeft()
    {
        Play.Level(1);
        // One throw lowers the shown count from 5 to 4, counts one grenade use and puts one Boom
        // in play.
        Play.Do("press GameController.TryAttackBoom", "wait 0.5");
        Assert.Contains("textTotalBoom: 4", Commands.Show());
        Assert.Equal(1, GameController.useGrenade);
        Assert.Equal(1, Play.Active("Boom"));
        // With the saved count at 0, a second throw does nothing: no Boom appears, the use count
        // stays 1 and the count stays 0.
        PlayerPrefs.SetInt(StringData.totalBoom, 0);
        Play.Do("wait 2", "press GameController.TryAttackBoom", "wait 0.5");
        Assert.Equal(0, PlayerPrefs.GetInt(StringData.totalBoom));
        Assert.Equal(1, GameController.useGrenade);
        Assert.Equal(0, Play.Active("Boom"));
    }

    [Fact]
    public void PickUpsRefillGunsAddGrenadesHealGiveCoinsAndTheBossBombFreezes()
    {
        Play.Level(1);
        PlayerShoot shoot = Play.Find<PlayerShoot>();
        // Item types 1 to 3 fill guns 2, 3 and 4 to 30, 100 and 10 rounds, and type 3 also
        // switches to gun 4.
        PickUp("Item", 1);
        Assert.Equal(30, shoot.capacity3Pow);
        PickUp("Item", 2);
        Assert.Equal(100, shoot.capacityLaze);
        PickUp("Item", 3);
        Assert.Equal(10, shoot.capacityRocket);
        Assert.Equal(4, Play.Find<PlayerController>().currentGun);
        PickUp("Item", 4);
        Assert.Contains("textTotalBoom: 6", Commands.Show());
        Play.Player.TakeDamage(1000);
        // After 1000 damage the player has 4000 health, and the type 5 heal brings it to 4500.
        PickUp("Item", 5);
        Assert.Equal(4500, Play.Player.currentHealth);
        PickUp("Item_Vang");
        PickUp("Item_Bac");
        PickUp("Item_Dong");
        Assert.Equal(17, GameController.totalCoin);
        // The three coins add 17 to the level's count and to the saved coins, raising them from
        // 1000 to 1017.
        Assert.Equal(1017, PlayerPrefs.GetInt(StringData.coinOfPlayer));
        Assert.Equal(0, Play.Active("Item"));

        // The boss bomb stops the player. Two seconds of pushing right leave it at x 0, and it
        // moves again within the next 1.5 seconds.
        PickUp("boomBoss31");
        Play.Do("stick right", "wait 2");
        Assert.Equal(0, Play.Player.transform.position.x, 1);
        Play.Do("wait 1.5");
        Assert.True(Play.Player.transform.position.x > 1);
    }

    /// <summary>
    /// Plays as a player does until done: eight shots standing, then a short walk on.
    /// </summary>
    private static bool ShootUntil(System.Func<bool> done)
    {
        // done is checked before each round and again inside RunUntil, so the loop stops in the
        // round the goal is met, after 399 rounds at most.
        for (int shot = 1; shot < 400 && !done(); shot++)
        {
            // Rounds 9, 18, 27 and so on walk right; all the others shoot.
            Play.Do(shot % 9 == 0 ? "stick right" : "press GameController.TryShoot");
            Play.RunUntil(done, shot % 9 == 0 ? 0.8f : 0.25f);
            Play.Do(shot % 9 == 0 ? "stick release" : "");
        }
        // done is called once more so that a condition that stores what it found, as at the call
        // sites, leaves that value set.
        return done();
    }

    [Fact]
    public void ALevelPlayedToItsEighthAndEleventhKillsDropsAnItemAndTheHeal()
    {
        Play.Level(1);
        Play.Do("stick right", "wait 1.5", "stick release");
        ItemControl item = null;
        // The condition stores the first active item in item as it checks, so after the loop item
        // holds the one the eighth kill dropped.
        Assert.True(ShootUntil(() => (item = Commands.Active<ItemControl>().FirstOrDefault()) != null));
        Assert.Equal(8, GameController.totalEnemyDie);
        int type = item.typeItem;
        Assert.Contains("item type " + type + " at", Commands.Show());
        Play.Player.transform.position = item.transform.position;
        Play.Do("wait 0.04");
        // A gun item switches to that gun with a full gauge; a grenade item adds one.
        Assert.Contains(type == 4 ? "textTotalBoom: 6" : "img_CapacityBullet 1.00", Commands.Show());
        // A gun item of type 1 to 3 selects gun type + 1, so type 2 gives gun 3. The grenade item,
        // type 4, keeps gun 1.
        Assert.Equal(type == 4 ? 1 : type + 1, Play.Find<PlayerController>().currentGun);
        // The damage leaves room for the heal that the eleventh kill drops.
        Play.Player.TakeDamage(1000);
        Assert.True(ShootUntil(() => (item = Commands.Active<ItemControl>().FirstOrDefault()) != null));
        Assert.Equal(11, GameController.totalEnemyDie);
        Assert.Equal(5, item.typeItem);
        int health = Play.Player.currentHealth;
        Play.Player.transform.position = item.transform.position;
        Play.Do("wait 0.04");
        Assert.Equal(health + 500, Play.Player.currentHealth);
    }

    [Fact]
    public void PlayerDiesOfTheDamageAndTheLevelEndsInDefeat()
    {
        Play.Level(1);
        // At x 4 the rifle hits the player exactly once in 2.5 seconds, for its listed damage.
        EnemyHealth rifle = Play.Enemy("EnemyRifle");
        rifle.transform.position = new Vector3(4, 0.8f, 0);
        Play.Do("wait 2.5");
        Assert.Equal(5000 - Assets.enemies["rifle"].damage, Play.Player.currentHealth);

        Play.Player.TakeDamage(5000);
        Assert.True(GameController.gameEnd);
        // The defeat screen shows after 1.6 seconds with no stars, and two seconds later the
        // player object is gone.
        Play.Do("wait 1.6");
        Assert.Contains("end screen: defeted, stars 0", Commands.Show());
        Assert.True(Play.Find<GameController>().butRestart.gameObject.activeSelf);
        Play.Do("wait 2");
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
    }

    [Fact]
    public void WinningTheLevelScoresItsGoalsPaysTheBonusAndOpensTheNextLevel()
    {
        Play.Level(1);
        Play.Player.transform.position = new Vector3(58, 0.8f, 0);
        Play.Do("stick right", "wait 4.5");
        string shown = Commands.Show();
        Assert.Contains("end screen: victory, stars 2", shown);
        Assert.Contains("text_CoinBonus: Coin Bonus: 60", shown);
        GameController controller = Play.Find<GameController>();
        Assert.Equal("sprite_Fail", controller.img_Condition1.sprite.name);
        Assert.Equal("sprite_Complete", controller.img_Condition2.sprite.name);
        // The 60-coin bonus is saved on top of the starting 1000 coins, giving 1060.
        Assert.Equal(1060, PlayerPrefs.GetInt(StringData.coinOfPlayer));
        Play.Do("press GameController.ButMenu", "wait 0.04");
        Assert.Contains("open levels: 1 2,", Commands.Show());
    }

    [Theory]
    [InlineData(true, "sprite_Complete")]
    [InlineData(false, "sprite_Fail")]
    public void Level12sHostageGoalIsMetOnlyByJumpingUpToTheHostage(bool jump, string goal)
    {
        Play.Level(12);
        // Jumping 9.5 seconds into the walk reaches the hostage; in the other case the empty
        // command skips the jump.
        Play.Do("stick right", "wait 9.5", jump ? "press GameController.Jump" : "", "wait 1.5");
        Play.Player.transform.position = new Vector3(58, 0.8f, 0);
        Play.Do("wait 4.5");
        // Meeting the hostage goal adds the third star and marks the second goal complete.
        Assert.Contains("end screen: victory, stars " + (jump ? 3 : 2), Commands.Show());
        Assert.Equal(goal, Play.Find<GameController>().img_Condition2.sprite.name);
    }

    [Fact]
    public void PauseFreezesTheLevelAndTheButtonsLeaveOrRestartIt()
    {
        Play.Level(1);
        // Three seconds of pause leave the clock at two seconds, and one second after Continue it
        // reads three.
        Play.Do("wait 2", "press GameController.PauseGame", "wait 3");
        string shown = Commands.Show();
        Assert.Contains("paused", shown);
        Assert.Contains("textTimePlay: 00: 02", shown);
        Assert.Contains("textCondition_Pause: " + Assets.conditions[0].textCondition_Public, shown);
        Play.Do("press GameController.ButContinue", "wait 1");
        Assert.Contains("textTimePlay: 00: 03", Commands.Show());

        Play.Do("press GameController.ButRestart", "wait 0.04");
        Assert.Contains("textTimePlay: 00: 00", Commands.Show());
        // Next scene does nothing while only level 1 is passed. Once levelPassed is 2, it loads
        // level 2 in scene 3 with that level's goal text.
        Play.Do("press GameController.ButNextScene", "wait 0.02");
        Assert.Equal(1, SelectLevel.level);
        PlayerPrefs.SetInt(StringData.levelPassed, 2);
        Play.Do("press GameController.ButNextScene", "wait 0.04");
        Assert.StartsWith("scene 3 (level 2)", Commands.Show());
        Assert.Equal(Assets.conditions[1].textCondition_Public, ControlCondition.conditionText);
        // Going to the menu from a paused level loads scene 1 and sets the time scale back to 1.
        Play.Do("press GameController.PauseGame", "press GameController.ButMenu", "wait 0.02");
        Assert.StartsWith("scene 1 (menu)", Commands.Show());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void InLevelGunShopSellsWhenTheCoinsCoverThePriceAndAddsTheDamageItShows()
    {
        Play.Level(1);
        // 799 coins are one short of the 800 price, so nothing is bought, though the damage gain
        // of 8 is still shown.
        PlayerPrefs.SetInt(StringData.coinOfPlayer, 799);
        Play.Do("press GameController.ButUpgrade", "press GameController.ButUpgradeGun");
        Assert.Equal(799, PlayerPrefs.GetInt(StringData.coinOfPlayer));
        Assert.Contains("text_DamageUp: 8", Commands.Show());
        PlayerPrefs.SetInt(StringData.coinOfPlayer, 800);
        Play.Do("press GameController.ButUpgradeGun");
        string shown = Commands.Show();
        // Paying 800 out of 800 leaves 0 coins, the damage reads 24 and the next upgrade costs
        // 1600.
        Assert.Contains("textCoinPlayer: 0", shown);
        Assert.Contains("text_damage: 24", shown);
        Assert.Contains("text_PriceUpgradeGun: 1600", shown);
        Play.Do("press GameController.ButNextGun");
        Assert.Contains("text_PriceUpgradeGun: 2500", Commands.Show());
        Play.Do("press GameController.ButPreviousGun", "press GameController.ButPreviousGun");
        Assert.Contains("text_PriceUpgradeGun: 1200", Commands.Show());
        Play.Do("press GameController.ButClosePanelUpgrade");
        Assert.DoesNotContain("panel_Upgrade", Commands.Show());
    }

    [Fact]
    public void ArrowBobsThirtyUnitsDownAndBackAndHideObjectHidesItsObject()
    {
        Play.Level(1);
        Transform arrow = Play.Named("arrow").transform;
        float before = arrow.localPosition.y;
        Engine.RunFrame();
        Assert.Equal(30 * Engine.frameStep, before - arrow.localPosition.y, 3);
        // The bounds start reversed so the first frame sets both. Over 200 frames the arrow must
        // dip to about 270 and come back up to 300.
        float lowest = 300, highest = 0;
        for (int i = 0; i < 200; i++)
        {
            Engine.RunFrame();
            lowest = Mathf.Min(lowest, arrow.localPosition.y);
            highest = Mathf.Max(highest, arrow.localPosition.y);
        }
        Assert.InRange(lowest, 270, 270.6f);
        Assert.Equal(300, highest, 3);

        GameObject popup = ObjectPool.instance.GetObjectForType("10", false, Vector3.zero, Vector3.zero);
        Play.Do("press HideObject.Hide");
        Assert.False(popup.activeSelf);
    }
}
