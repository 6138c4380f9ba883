/*
 * Checks each weapon's effect: rifle damage from saved or default data, the spread gun's three
 * bullets, knife kills, and grenade blasts from the player and from an enemy. Enemies are moved or
 * switched off so that only the case under test can happen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    [Fact]
    public void RifleBulletHurtsTheEnemyAheadBySavedDamageOrTheDataAndGoesBackToThePool()
    {
        Play.Level(1);
        EnemyHealth enemy = Play.Enemy("EnemyRifle");
        // With its control off, the rifle enemy stays at x 5 and doesn't shoot back.
        enemy.GetComponent<EnemyRifleControl>().enabled = false;
        enemy.transform.position = new Vector3(5, 0.8f, 0);
        Play.Do("press GameController.TryShoot", "wait 0.1");
        Assert.Equal(1, Play.Active("BulletAk"));
        Play.Do("wait 0.4");
        // One bullet takes 60 down to 40, so 20 damage. After 25 is saved as the rifle's damage,
        // the next bullet leaves 15, so the saved value overrides the default.
        Assert.Equal(40f / 60, enemy.percentHealth, 3);
        Assert.Equal(0, Play.Active("BulletAk"));

        PlayerPrefs.SetInt(StringData.damageAk, 25);
        Play.Do("press GameController.TryShoot", "wait 0.5");
        Assert.Equal(15f / 60, enemy.percentHealth, 3);
    }

    [Fact]
    public void SpreadGunFiresThreeBulletsForOneRound()
    {
        Play.Level(1);
        // An item of type 1 placed on the player is picked up within 0.1 s and switches to gun 2.
        GameObject item = ObjectPool.instance.GetObjectForType("Item", false, Play.Player.transform.position, Vector3.zero);
        item.GetComponent<ItemControl>().typeItem = 1;
        Play.Do("wait 0.1");
        PlayerShoot shoot = Play.Find<PlayerShoot>();
        Assert.Equal(2, Play.Find<PlayerController>().currentGun);
        Play.Do("press GameController.TryShoot", "wait 0.1");
        Assert.Equal(3, Play.Active("Bullet3Pow"));
        // One press uses one of 30 rounds and puts three bullets out.
        Assert.Equal(29, shoot.capacity3Pow);
        Assert.Equal(29f / 30, shoot.percentBullet, 3);
    }

    [Fact]
    public void KnifeKillCountsAsAKillByKnife()
    {
        Play.Level(1);
        EnemyHealth soldier = Play.Enemy("EnemyKnife");
        Play.Player.transform.position = new Vector3(11, 0.8f, 0);
        // At x 11 the player is close enough that both presses strike with the knife, so no rifle
        // bullet is left active.
        Play.Do("wait 0.1", "press GameController.TryShoot", "wait 0.4", "press GameController.TryShoot", "wait 0.1");
        Assert.True(soldier.isDead);
        Assert.Equal(1, GameController.totalEnemyDie);
        Assert.Equal(1, GameController.totalEnemyDieByKife);
        Assert.Equal(0, Play.Active("BulletAk"));
    }

    [Fact]
    public void PlayerGrenadeBlastHurtsTheEnemyInsideItsZoneOnly()
    {
        Play.Level(6);
        EnemyHealth[] rockets = Commands.Active<EnemyHealth>().Where(e => e.name == "EnemyRocket").ToArray();
        // The rocket at 8 is inside the blast and dies. The one at 6.2 keeps percentHealth 0,
        // meaning it was not hurt at all.
        rockets[0].transform.position = new Vector3(8, 0.8f, 0);
        rockets[1].transform.position = new Vector3(6.2f, 0.8f, 0);
        Play.Find<PlayerController>().AttackBoom_Animation();
        Play.Do("wait 1.6");
        Assert.Equal(1, Play.Active("Boom"));
        Play.Do("wait 0.2");
        Assert.Equal(0, Play.Active("Boom"));
        Assert.True(rockets[0].isDead);
        Assert.False(rockets[1].isDead);
        Assert.Equal(0, rockets[1].percentHealth);
    }

    [Fact]
    public void EnemyGrenadeBlastHurtsThePlayer()
    {
        Play.Level(3);
        // Every enemy except the grenade thrower is switched off, so only its blast can change the
        // player's health.
        Play.Alone(Play.Enemy("EnemyGrenade"));
        Play.Player.transform.position = new Vector3(37, 0.8f, 0);
        int health = Play.Player.currentHealth;
        for (int frame = 0; frame < 400 && Play.Player.currentHealth == health; frame++)
        {
            Engine.RunFrame();
        }
        // The loop stops at the first change in health, which must equal one enemy grenade's
        // damage, with no BoomEnemy left afterwards.
        Assert.Equal(health - Assets.weapons.boomEnemy.damage, Play.Player.currentHealth);
        Assert.Equal(0, Play.Active("BoomEnemy"));
    }
}
