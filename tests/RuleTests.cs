/*
 * Checks game rules: the coin bonus for stars, the item drops on each kill, the format of the time
 * text, and falling back to the rifle when a gun is empty.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    [Theory]
    [InlineData(1, 30)]
    [InlineData(2, 60)]
    [InlineData(3, 150)]
    public void StarsMet_GiveTheCoinBonus(int stars, int bonus)
    {
        // Level 3 is map 1, level 3. One star means the player takes 3000 damage and has no coins,
        // two stars adds 20 coins, and three stars also skips the damage.
        Play.Level(3);
        // Level 3's goals: complete the mission, collect 20 coins, keep over 60% health.
        GameController.totalCoin = stars >= 2 ? 20 : 0;
        Play.Player.TakeDamage(stars >= 3 ? 0 : 3000);
        PlayerController.eventPlayerWin();
        string shown = Commands.Show();
        Assert.Contains("stars " + stars, shown);
        Assert.Contains("text_CoinBonus: Coin Bonus: " + bonus, shown);
        Assert.Equal(1000 + bonus, PlayerPrefs.GetInt(StringData.coinOfPlayer));
    }

    [Fact]
    public void KillCount_DropsBronzeEverySecondSilverEveryThirdGoldEveryFifthAnItemEveryEighthAndAHealEveryEleventh()
    {
        Play.Level(1);
        string[] drops = { "Item_Dong", "Item_Bac", "Item_Vang", "Item" };
        var seen = new int[12, 4];
        // Play.Active counts every drop still switched on, so each column is a running total.
        // Bronze reaches 1 at kill 2, silver at kill 3, gold at kill 5, and an item at kill 8,
        // with a second item at kill 11.
        for (int kill = 1; kill <= 11; kill++)
        {
            GameController.SpawnItem(new Vector3(5, 5, 0), false);
            for (int d = 0; d < drops.Length; d++)
            {
                seen[kill, d] = Play.Active(drops[d]);
            }
        }
        Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 }, Enumerable.Range(1, 11).Select(k => seen[k, 0]));
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 2, 2, 2, 3, 3, 3 }, Enumerable.Range(1, 11).Select(k => seen[k, 1]));
        Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1, 1, 1, 2, 2 }, Enumerable.Range(1, 11).Select(k => seen[k, 2]));
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 2 }, Enumerable.Range(1, 11).Select(k => seen[k, 3]));
        // The second item, from kill 11, is type 5 with its fifth look shown, while the first is
        // one of types 1 to 4.
        ItemControl[] items = Commands.Active<ItemControl>().ToArray();
        Assert.InRange(items[0].typeItem, 1, 4);
        Assert.Equal(5, items[1].typeItem);
        Assert.True(items[1].looks[4].activeSelf);
    }

    [Theory]
    [InlineData(5, "00: 05")]
    [InlineData(75, "1: 15")]
    [InlineData(3725, "1: 2: 05")]
    [InlineData(90061, "1: 1: 1: 01")]
    public void TimeText_PadsOnlyTheSecondsAndShowsNoMinutesAsDoubleZero(float seconds, string text)
    {
        // 3725 s is 1 h 2 m 5 s, giving "1: 2: 05", and 90061 s adds a day, giving "1: 1: 1: 01".
        Play.Level(1);
        Assert.Equal(text, Play.Find<GameController>().GetStringDateTime(seconds));
    }

    [Fact]
    public void EmptyGun_FallsBackToTheRifle()
    {
        Play.Level(1);
        PlayerShoot shoot = Play.Find<PlayerShoot>();
        PlayerController controller = Play.Find<PlayerController>();
        // Stepping back a gun selects gun 4. Its last rocket empties it, and the next shot
        // switches to gun 1 with the ak skin.
        Play.Do("press GameController.TryPreviousGun");
        shoot.capacityRocket = 1;
        Play.Do("wait 1", "press GameController.TryShoot", "wait 0.04");
        Assert.Equal(0, shoot.capacityRocket);
        Assert.Equal(4, controller.currentGun);
        Assert.Contains("img_CapacityBullet 0.00", Commands.Show());
        Play.Do("press GameController.TryShoot");
        Assert.Equal(1, controller.currentGun);
        Assert.Equal("skin_ak", Play.Player.GetComponent<Spine.Unity.SkeletonAnimation>().Skeleton.Skin);
    }
}
