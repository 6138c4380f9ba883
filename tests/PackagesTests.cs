/*
 * Checks timing and state inside levels by driving the game through Play and Engine. It covers
 * when a thrown grenade leaves the hand, when the knife soldier's hit box is switched on, the
 * plane's two flight paths, the gift panel's video reward and where the joystick lets go. Each
 * test starts from Play.Level, which clears saved prefs and static references, so no test relies
 * on another test's state.
 */
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class PackagesTests
{
    [Fact]
    public void GrenadeLeavesTheHandAtTheThrowEventAndTheSavedCountGoesDown()
    {
        Play.Level(1);
        Play.Find<PlayerController>().AttackBoom_Animation();
        // Both the saved grenade count and the HUD text read 4 as soon as the call returns, before
        // any Boom is shown.
        Assert.Equal(4, PlayerPrefs.GetInt(StringData.totalBoom));
        Assert.Equal("4", Play.Named("textTotalBoom").GetComponent<UnityEngine.UI.Text>().text);
        Play.Do("wait 0.2");
        // No active Boom exists at 0.2 s, but one is out by 0.36 s, near the player and moving
        // right at more than 5 units a second, so the release falls between those two times.
        Assert.DoesNotContain(Engine.AllObjects, go => go.name == "Boom" && go.activeInHierarchy);
        Play.Do("wait 0.16");
        GameObject boom = Play.Named("Boom");
        Assert.InRange(boom.transform.position.x, 0.3f, 1.2f);
        Assert.True(boom.GetComponent<Rigidbody2D>().velocity.x > 5);
    }

    [Fact]
    public void KnifeSoldierTurnsItsKnifeBoxOnForTheStrikeAndOffWhenTheAttackEnds()
    {
        Play.Level(1);
        EnemyHealth soldier = Play.Enemy("EnemyKnife");
        GameObject box = soldier.GetComponent<EnemyKnifeControl>().boundingBox;
        Play.Player.transform.position = new Vector3(11.5f, 0.8f, 0);
        int frame = 0;
        // One frame counter serves both loops, capping the wait at 100 frames and the whole strike
        // at 200, so a box that never switches ends the test instead of hanging it.
        while (!box.activeSelf && frame++ < 100)
        {
            Engine.RunFrame();
        }
        Spine.TrackEntry attack = soldier.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationState.GetCurrent(0);
        Assert.Equal("attack", attack.AnimationName);
        // While the box is on, the attack must still be playing. It is complete only once the box
        // is off.
        while (box.activeSelf && frame++ < 200)
        {
            Assert.False(attack.IsComplete);
            Engine.RunFrame();
        }
        Assert.True(attack.IsComplete);
        Assert.True(Play.Player.currentHealth < Play.Player.startHealth);

        // Killed in the middle of a strike, it puts the knife away.
        Assert.True(Play.RunUntil(() => box.activeSelf, 2));
        // A hit of 1000 kills from any health, and the box has to be off straight after the call,
        // with no frame run in between.
        soldier.TakeDamage(1000);
        Assert.True(soldier.isDead);
        Assert.False(box.activeSelf);
    }

    [Fact]
    public void PlaneFliesItsEntryPathOnceThenLoopsThePatrolPath()
    {
        Play.Level(8);
        EnemyHealth plane = Play.Enemy("EnemyPlane");
        // Level 8 is map 2, level 3 in Play.Level's numbering: (8-1)/5+1 = 2 and (8-1)%5+1 = 3.
        Play.Do("wait 1.9");
        Assert.True(Vector3.Distance(plane.transform.position, new Vector3(20, 6, 0)) < 0.1f);
        // left and right track the plane's x extent over 500 frames. The test expects 8 to 24, to
        // one decimal place, and the plane back at (20, 6).
        float left = 20, right = 0;
        for (int frame = 1; frame <= 500; frame++)
        {
            Engine.RunFrame();
            left = Mathf.Min(left, plane.transform.position.x);
            right = Mathf.Max(right, plane.transform.position.x);
            if (frame == 100 || frame == 300)
            {
                // Out to the left end first, facing left, then right across the way.
                Assert.Equal(frame == 100, plane.transform.rotation.y < 0);
            }
        }
        Assert.Equal(8, left, 1);
        Assert.Equal(24, right, 1);
        Assert.True(Vector3.Distance(plane.transform.position, new Vector3(20, 6, 0)) < 0.1f);
    }

    [Fact]
    public void GiftPanelSaysNoVideoWithoutAnAdAndARewardedVideoAddsAHundredCoins()
    {
        // Back in the menu after a level, as a player comes to the gift.
        Play.Level(1);
        Play.Do("press GameController.ButMenu", "wait 0.04");
        Play.Do("press SelectLevel.ButReciveGift");
        Assert.Contains("textInternet: Not videos ads loaded", Commands.Show());
        Assert.False(Play.Find<SelectLevel>().butFree.activeSelf);

        // Once the ad reports loaded, the panel is closed and reopened so that it shows the free
        // button.
        RewardBasedVideoAd.Instance.SimulateLoaded();
        Play.Do("press SelectLevel.ButBackPanelReciveGift", "press SelectLevel.ButReciveGift");
        Assert.True(Play.Find<SelectLevel>().butFree.activeSelf);
        RewardBasedVideoAd.Instance.SimulateRewarded("coin", 100);
        Assert.Equal(1100, PlayerPrefs.GetInt(StringData.coinOfPlayer));
    }

    [Fact]
    public void JoystickLetsGoOfRightOnceTheAxisFallsUnderAQuarter()
    {
        Play.Level(1);
        PlayerMoverment mover = Play.Find<PlayerMoverment>();
        Play.Do("stick right", "wait 0.1");
        // Full right gives speed 3. An axis of 0.3 keeps that speed and 0.2 stops the player, so
        // the cutoff lies between the two.
        Assert.Equal(3, mover.currentSpeed);
        ETCInput.SetAxis("Horizontal", 0.3f);
        Play.Do("wait 0.1");
        Assert.Equal(3, mover.currentSpeed);
        ETCInput.SetAxis("Horizontal", 0.2f);
        Play.Do("wait 0.1");
        Assert.Equal(0, mover.currentSpeed);
    }
}
