/*
 * Checks movement and collision rules in level 1, and in one test level 3. It covers a pooled
 * soldier falling and then walking at a speed that doesn't depend on frame rate, the player
 * landing on and falling off a platform, damage being ignored off camera, and a barrier holding a
 * soldier back.
 */
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    [Fact]
    public void KnifeSoldierFallsOntoTheGroundThenWalksToThePlayerAtOneSpeedAndStopsInRange()
    {
        Play.Level(1);
        EnemyHealth soldier = Play.Enemy("EnemyKnife");
        Rigidbody2D body = soldier.GetComponent<Rigidbody2D>();
        // Handed out again by the pool high above the ground, it falls under gravity.
        ObjectPool.instance.PoolObject(soldier.gameObject);
        // The pool hands the soldier out at (12, 6). It falls with a gravity scale of 5, which
        // goes to 0 once it rests at y 0.8 with its x unchanged.
        ObjectPool.instance.GetObjectForType("EnemyKnife", true, new Vector3(12, 6, 0), Vector3.zero);
        Assert.Equal(5, body.gravityScale);
        Play.Do("wait 0.6");
        Assert.Equal(0, body.gravityScale);
        Assert.Equal(0.8f, soldier.transform.position.y, 2);
        Assert.Equal(12, soldier.transform.position.x, 2);

        // Moving the player to x 5 makes the soldier start walking left.
        Play.Player.transform.position = new Vector3(5, 0.8f, 0);
        Play.Do("wait 0.6");
        // Half a second's walk covers the same ground at 50 and at 100 frames a second.
        float x = soldier.transform.position.x;
        Engine.Run(0.5f);
        float walked = x - soldier.transform.position.x;
        x = soldier.transform.position.x;
        Engine.Run(0.5f, 0.01f);
        Assert.Equal(walked, x - soldier.transform.position.x, 1);
        Play.Do("wait 3");
        // It stops once its centre is within its attack range of the player's near side.
        float range = Assets.enemies["knife"].maxDistanceAttack;
        Assert.InRange(soldier.transform.position.x - 5.4f, -range, range);
        x = soldier.transform.position.x;
        Play.Do("wait 1");
        Assert.Equal(x, soldier.transform.position.x, 2);
    }

    [Fact]
    public void PlayerJumpsOntoTheHighPlatformFallsOffItsEdgeAndWalksUnderIt()
    {
        Play.Level(1);
        Rigidbody2D body = Play.Player.GetComponent<Rigidbody2D>();
        // Nine and a half seconds to the right, plus a jump, end on the platform at y 2.8. A
        // gravity scale of 0 shows the player is standing rather than falling.
        Play.Do("stick right", "wait 9.5", "press GameController.Jump", "wait 1");
        Assert.InRange(Play.Player.transform.position.x, 30, 34);
        Assert.Equal(2.8f, Play.Player.transform.position.y, 1);
        Assert.Equal(0, body.gravityScale);

        // Walking on takes the player off the edge, so gravity returns at 1.5. It is 0 again after
        // landing at ground level, y 0.8.
        Play.Do("wait 1.5");
        Assert.Equal(1.5f, body.gravityScale);
        Assert.True(Play.Player.transform.position.y < 2.5f);
        Play.Do("wait 1");
        Assert.Equal(0.8f, Play.Player.transform.position.y, 2);
        Assert.Equal(0, body.gravityScale);

        Play.Do("stick left", "wait 3");
        Assert.InRange(Play.Player.transform.position.x, 29, 33);
        Assert.Equal(0.8f, Play.Player.transform.position.y, 2);
    }

    [Fact]
    public void EnemyTakesNoDamageOutsideTheCameraViewAndTakesItInside()
    {
        Play.Level(1);
        EnemyHealth far = Play.Enemy("EnemyRifle");
        // Far off screen the hit is ignored and percentHealth stays 0. Inside the view, 10 damage
        // is expected to leave 50 of 60.
        far.TakeDamage(10);
        Assert.Equal(0, far.percentHealth);
        far.transform.position = new Vector3(5, 0.8f, 0);
        Play.Do("wait 0.1");
        far.TakeDamage(10);
        Assert.Equal(50f / 60, far.percentHealth, 3);
    }

    [Fact]
    public void SoldierWaitsAtABarrierAndWalksOnWhenItBreaks()
    {
        Play.Level(1);
        EnemyHealth soldier = Play.Enemy("EnemyKnife");
        Play.Do("wait 0.5");
        soldier.transform.position = new Vector3(48, 0.8f, 0);
        Play.Player.transform.position = new Vector3(41, 0.8f, 0);
        Play.Do("wait 3");
        // The barrier holds the soldier at about x 45.7, short of the player at x 41.
        Assert.Equal(45.7f, soldier.transform.position.x, 1);

        // Setting hitBullet to 30 makes the barrier give way in the test's expectation, after
        // which the soldier walks on past x 43.
        Play.Named("Barrier").GetComponent<BarrierControl>().hitBullet = 30;
        Play.Do("wait 3");
        Assert.True(soldier.transform.position.x < 43);
    }
}
