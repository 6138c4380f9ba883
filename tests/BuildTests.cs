/*
 * Checks the object pool and the saved-moment helper. The pool hands out active copies named,
 * placed and turned as asked under its own transform, and reuses a copy that was given back. Going
 * to the menu deactivates every copy still out. DateTimeUtils gives the minutes left until a saved
 * moment.
 */
using System;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void PoolHandsOutPlacedCopiesByNameReusesThemAndTakesAllBackAtTheEnd()
    {
        Play.Level(1);
        ObjectPool pool = ObjectPool.instance;
        GameObject coin = pool.GetObjectForType("Item_Vang", false, new Vector3(3, 5, 0), new Vector3(0, 0, 90));
        Assert.Equal("Item_Vang", coin.name);
        Assert.True(coin.activeSelf);
        Assert.Same(pool.transform, coin.transform.parent);
        Assert.True(coin.transform.position == new Vector3(3, 5, 0));
        Assert.True(coin.transform.right == Vector3.up);
        // With true, the pool returns only a copy that is waiting, so this gives null until
        // PoolObject hands the coin back.
        Assert.Null(pool.GetObjectForType("Item_Vang", true, Vector3.zero, Vector3.zero));

        pool.PoolObject(coin);
        Assert.False(coin.activeSelf);
        Assert.Same(coin, pool.GetObjectForType("Item_Vang", true, new Vector3(6, 5, 0), Vector3.zero));
        Assert.True(coin.transform.position == new Vector3(6, 5, 0));

        GameObject other = pool.GetObjectForType("Item_Bac", false, new Vector3(8, 5, 0), Vector3.zero);
        Play.Do("press GameController.ButMenu");
        Assert.False(coin.activeSelf);
        Assert.False(other.activeSelf);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void DateTimeUtilsGivesMinutesUntilTheSavedMomentAndNoneOnceItPassed()
    {
        PlayerPrefs.DeleteAll();
        DateTimeUtils utils = DateTimeUtils.GetInstance();
        Assert.Equal(0, utils.GetDurationMinute("time"));
        utils.PutDateTime(DateTime.Now.AddHours(2), "time");
        // The lower bound allows for the time that passes between saving and reading.
        Assert.InRange(utils.GetDurationMinute("time"), 119.9, 120);
        utils.PutDateTime(DateTime.Now.AddMinutes(-5), "time");
        Assert.True(utils.GetDurationMinute("time") <= 0);
    }
}
