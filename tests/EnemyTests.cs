/*
 * Plays each enemy type and each boss in a level where it appears. An ordinary enemy must land,
 * reach and hurt the player, die to a large hit and go back inactive under the pool. Two more
 * tests drop a shotgun soldier onto another enemy and kill a knife parachutist mid-strike. Each
 * boss test walks the player into the victory trigger, checks the warning and the boss health bar,
 * and wins the level by killing the boss.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Each row gives the enemy type, a level it appears in and how far to its left to stand the
    /// player. A gap of 0 puts the player at the enemy's own x.
    /// </summary>
    [Theory]
    [InlineData("knife", 1, 2)]
    [InlineData("rifle", 1, 4)]
    [InlineData("grenade", 2, 3)]
    [InlineData("shotgun", 3, 2.5f)]
    [InlineData("rocket", 6, 4)]
    [InlineData("insect", 7, 0)]
    [InlineData("plane", 8, 0)]
    [InlineData("parachutist", 4, 4)]
    [InlineData("parachutistKnife", 9, 2)]
    [InlineData("parachutistGrenade", 9, 3)]
    public void EachEnemyComesInFindsThePlayerHurtsItAndDies(string kind, int level, float gap)
    {
        Play.Level(level);
        EnemyHealth enemy = Commands.Active<EnemyHealth>().First(e => e.name == Assets.enemies[kind].name);
        Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
        // A body that is gone, or whose gravity scale is 0, counts as landed. RunUntil returns
        // false once its limit passes, which fails the assertion with the given message.
        Assert.True(Play.RunUntil(() => body == null || body.gravityScale == 0, 20), "it lands");
        if (gap > 0)
        {
            Play.Player.transform.position = new Vector3(enemy.transform.position.x - gap, 0.8f, 0);
        }
        else
        {
            Play.Player.transform.position = new Vector3(enemy.transform.position.x, 0.8f, 0);
        }
        int health = Play.Player.currentHealth;
        Assert.True(Play.RunUntil(() => Play.Player.currentHealth < health, 20), "it hurts the player");

        // The big hit comes only once the main camera sees the enemy.
        Assert.True(Play.RunUntil(() => enemy.meshRenderer.isVisible, 1));
        enemy.TakeDamage(1000);
        Assert.True(enemy.isDead);
        Assert.Equal(1, GameController.totalEnemyDie);
        Assert.True(Play.RunUntil(() => !enemy.gameObject.activeSelf, 2), "it goes back to the pool");
        Assert.Same(ObjectPool.instance.transform, enemy.transform.parent);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AShotgunSoldierThatFallsOntoAnotherEnemyLandsOnTheGroundAndComesOn()
    {
        Play.Level(3);
        EnemyHealth shotgun = Play.Enemy("EnemyShotGun");
        EnemyHealth other = Commands.Active<EnemyHealth>().First(e => e != shotgun && e.transform.position.x > 20 && Mathf.Abs(e.transform.position.y - 0.8f) < 0.01f);
        Vector3 below = other.transform.position;
        // The soldier is given back to the pool and taken again four units above a grounded enemy
        // that stands at y 0.8 beyond x 20.
        ObjectPool.instance.PoolObject(shotgun.gameObject);
        ObjectPool.instance.GetObjectForType("EnemyShotGun", true, below + new Vector3(0, 4, 0), Vector3.zero);
        Assert.True(Play.RunUntil(() => shotgun.GetComponent<Rigidbody2D>().gravityScale == 0, 2), "it lands");
        // It must end at ground height, not on top of the enemy below it.
        Assert.Equal(0.8f, shotgun.transform.position.y, 2);
        Play.Player.transform.position = below - new Vector3(6, 0, 0);
        Assert.True(Play.RunUntil(() => shotgun.transform.position.x < below.x - 1, 3), "it walks to the player");
    }

    [Fact]
    public void AParachutistKnifeKilledMidStrikePutsItsKnifeAway()
    {
        Play.Level(9);
        EnemyHealth enemy = Play.Enemy("EnemyParachutistKnife");
        GameObject box = enemy.GetComponent<EnemyParachutisKnife>().boundingBox;
        Assert.True(Play.RunUntil(() => enemy.isTouchGround, 20), "it lands");
        Play.Player.transform.position = new Vector3(enemy.transform.position.x - 1, 0.8f, 0);
        // Waiting until the bounding box turns on catches the enemy mid-strike; the kill below
        // must turn it off again.
        Assert.True(Play.RunUntil(() => box.activeSelf, 5), "it strikes");
        enemy.TakeDamage(1000);
        Assert.True(enemy.isDead);
        Assert.False(box.activeSelf);
    }
}

public class BossTests
{
    [Theory]
    [InlineData(5, "Boss1")]
    [InlineData(10, "Boss2")]
    [InlineData(14, "Boss31")]
    [InlineData(15, "Boss32")]
    public void TheVictoryTriggerCallsTheBossWhoFightsAndWhoseDeathWinsTheLevel(int level, string name)
    {
        Play.Level(level);
        GameController controller = Play.Find<GameController>();
        // From x 58, one second of walking right reaches the victory trigger, which shows the
        // warning before the boss comes.
        Play.Player.transform.position = new Vector3(58, 0.8f, 0);
        Play.Do("stick right", "wait 1", "stick release", "wait 2");
        Assert.True(controller.objectWarning.activeSelf);
        Play.Do("wait 4");
        string shown = Commands.Show();
        // The second line of the shown state must name the boss health bar.
        Assert.Contains("healthBoss", shown.Split('\n')[1]);
        Assert.Contains("camera held for the boss fight", shown);
        EnemyHealth boss = Commands.Active<EnemyHealth>().First(e => e.name == name + "(Clone)");
        int health = Play.Player.currentHealth;
        Assert.True(Play.RunUntil(() => Play.Player.currentHealth < health, 30), "the boss hurts the player");

        boss.TakeDamage(1000);
        // One hit of 1000 leaves the boss alive, and the bar's fill must match its health share to
        // three places.
        Assert.Equal(boss.percentHealth, controller.imgHealthBoss.fillAmount, 3);
        boss.TakeDamage(1000);
        Assert.True(boss.isDead);
        Assert.True(Play.RunUntil(() => controller.canvasEndGame.activeSelf, 10), "the level ends");
        Assert.Contains("end screen: victory", Commands.Show());
        // A destroyed object compares equal to null, so this waits until the boss is removed.
        Assert.True(Play.RunUntil(() => boss == null, 5), "the boss is gone");
        Assert.Empty(Engine.errors);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(4)]
    public void Boss31StartsNoChemOrJumpAttackWhileItWindsUpABomb(float gap)
    {
        Play.Level(14);
        Play.Player.transform.position = new Vector3(58, 0.8f, 0);
        Play.Do("stick right", "wait 1", "stick release");
        // After the trigger, the player steps back to x 50 while the boss arrives.
        Play.Player.transform.position = new Vector3(50, 0.8f, 0);
        Assert.True(Play.RunUntil(() => Commands.Active<Boss31Control>().Any(), 8), "the boss comes");
        Boss31Control boss = Play.Find<Boss31Control>();
        Assert.True(Play.RunUntil(() => boss.isAttacking, 3), "it winds up a bomb");
        float x = boss.transform.position.x;
        // During the wind-up the player steps into its chem zone, or further off into its jump zone.
        Play.Player.transform.position = new Vector3(x - gap, 0.8f, 0);
        Play.Do("wait 1.5");
        Assert.True(boss.isAttacking);
        // The boss holds its place, so no jump attack started during the wind-up.
        Assert.Equal(x, boss.transform.position.x, 2);
        Assert.True(Play.RunUntil(() => Play.Active("boomBoss31") > 0, 2), "the bomb is thrown");
    }
}
