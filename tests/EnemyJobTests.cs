using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyJobTests
{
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
    public void Job17_EachEnemyComesInFindsThePlayerHurtsItAndDies(string kind, int level, float gap)
    {
        Play.Level(level);
        EnemyHealth enemy = Commands.Active<EnemyHealth>().First(e => e.name == Assets.enemies[kind].name);
        Rigidbody2D body = enemy.GetComponent<Rigidbody2D>();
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

        Assert.True(Play.RunUntil(() => enemy.meshRenderer.isVisible, 1));
        enemy.TakeDamage(1000);
        Assert.True(enemy.isDead);
        Assert.Equal(1, GameController.totalEnemyDie);
        Assert.True(Play.RunUntil(() => !enemy.gameObject.activeSelf, 2), "it goes back to the pool");
        Assert.Same(ObjectPool.instance.transform, enemy.transform.parent);
        Assert.Empty(Engine.errors);
    }
}

public class BossJobTests
{
    [Theory]
    [InlineData(5, "Boss1")]
    [InlineData(10, "Boss2")]
    [InlineData(14, "Boss31")]
    [InlineData(15, "Boss32")]
    public void Job18_TheVictoryTriggerCallsTheBossWhoFightsAndWhoseDeathWinsTheLevel(int level, string name)
    {
        Play.Level(level);
        GameController controller = Play.Find<GameController>();
        Play.Player.transform.position = new Vector3(58, 0.8f, 0);
        Play.Do("stick right", "wait 1", "stick release", "wait 2");
        Assert.True(controller.objectWarning.activeSelf);
        Play.Do("wait 4");
        string shown = Commands.Show();
        Assert.Contains("healthBoss", shown.Split('\n')[1]);
        Assert.Contains("camera held for the boss fight", shown);
        EnemyHealth boss = Commands.Active<EnemyHealth>().First(e => e.name == name + "(Clone)");
        int health = Play.Player.currentHealth;
        Assert.True(Play.RunUntil(() => Play.Player.currentHealth < health, 30), "the boss hurts the player");

        boss.TakeDamage(1000);
        Assert.Equal(boss.percentHealth, controller.imgHealthBoss.fillAmount, 3);
        boss.TakeDamage(1000);
        Assert.True(boss.isDead);
        Assert.True(Play.RunUntil(() => controller.canvasEndGame.activeSelf, 10), "the level ends");
        Assert.Contains("end screen: victory", Commands.Show());
        Assert.True(Play.RunUntil(() => boss == null, 5), "the boss is gone");
        Assert.Empty(Engine.errors);
    }
}
