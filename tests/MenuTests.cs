/*
 * Drives the menu scene, scene 1: map pages, level buttons and their goals, starting a level
 * through the loading bar, character choice, the gun shop, sound settings, the free gift and the
 * banner. Values are put in PlayerPrefs, and Reload rebuilds the menu so it reads them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The component is found anew on each use, since Reload replaces the scene and its
    /// SelectLevel.
    /// </summary>
    private static SelectLevel Menu => Play.Find<SelectLevel>();

    private static void Reload()
    {
        Engine.LoadScene(1);
        // One frame lets the new scene's objects set themselves up from the saved values before
        // anything is read.
        Engine.RunFrame();
    }

    [Fact]
    public void MapPagesOpenOnTheFurthestMapAndSlideAPageAtATime()
    {
        Play.Menu();
        PlayerPrefs.SetInt(StringData.levelPassed, 8);
        Reload();
        // With 8 levels passed, the menu opens on page 2. Each page sits 1280 further left, so
        // page n is at x -(n - 1) × 1280, which puts page 5 at -5120.
        Assert.Contains("map page 2 (x -1280)", Commands.Show());
        Assert.True(Menu.but_PreviousMap.activeSelf);
        Play.Do("press SelectLevel.ButNextMap", "wait 1");
        Assert.Contains("map page 3 (x -2560)", Commands.Show());
        // Two presses before one wait still move two pages, and the last page hides the next
        // button.
        Play.Do("press SelectLevel.ButNextMap", "press SelectLevel.ButNextMap", "wait 2");
        Assert.Contains("map page 5 (x -5120)", Commands.Show());
        Assert.False(Menu.but_NextMap.activeSelf);
        Play.Do("press SelectLevel.ButPreviousMap", "press SelectLevel.ButPreviousMap", "press SelectLevel.ButPreviousMap", "press SelectLevel.ButPreviousMap", "wait 3");
        Assert.Contains("map page 1 (x 0)", Commands.Show());
        Assert.False(Menu.but_PreviousMap.activeSelf);
        Assert.True(Menu.but_NextMap.activeSelf);

        // From the last map the way back is open.
        PlayerPrefs.SetInt(StringData.levelPassed, 21);
        Reload();
        Assert.Contains("map page 5 (x -5120)", Commands.Show());
        Assert.True(Menu.but_PreviousMap.activeSelf);
        Assert.False(Menu.but_NextMap.activeSelf);
    }

    [Fact]
    public void ReachedLevelsLightUpAndALevelButtonShowsItsGoals()
    {
        Play.Menu();
        PlayerPrefs.SetInt(StringData.levelPassed, 6);
        Reload();
        Assert.Contains("open levels: 1 2 3 4 5* 6,", Commands.Show());
        // The first level button of map 2 is level 6, whose goals sit at index 5 of the condition
        // list.
        Play.Do("press SelectLevel.ButSelectMap2_Level1");
        string shown = Commands.Show();
        Assert.Contains("panels: panel_ShowInfo", shown);
        Assert.Contains("textLevel: 6", shown);
        Assert.Contains("text_Condition: " + Assets.conditions[5].textCondition_Public, shown);
        Assert.Equal(Assets.conditions[5].textCondition_Public, ControlCondition.conditionText);
        // Choosing the level also sets the static goal flags: grenade use and coins are checked,
        // and there is no boss.
        Assert.True(ControlCondition.condition_CheckUseGrenade && ControlCondition.condition_CheckCoinReceive && !ControlCondition.boss);
        Play.Do("press SelectLevel.ButClosePanelShowInfo");
        Assert.DoesNotContain("panel_ShowInfo", Commands.Show());
    }

    [Fact]
    public void StartShowsTheLoadingBarThenLoadsTheLevel()
    {
        Play.Menu();
        Play.Do("press SelectLevel.ButSelectMap1_Level2", "press SelectLevel.ButStart", "wait 0.04");
        string loading = Commands.Show();
        Assert.Contains("panels: panel_ShowInfo, loading", loading);
        // 0.30 matches an async load's progress after one frame at 0.3 per frame; about 0.1 later
        // the level 2 scene, index 3, has loaded.
        Assert.Contains("imgLoading 0.30", loading);
        Assert.True(Menu.imgMap1.gameObject.activeSelf);
        Play.Do("wait 0.1");
        Assert.StartsWith("scene 3 (level 2)", Commands.Show());
    }

    [Fact]
    public void LockedCharactersKeepTheOldChoiceAndAnUnlockedOneIsEquipped()
    {
        Play.Menu();
        Play.Do("press SelectLevel.ButSelectChar", "press SelectLevel.ButChar3");
        // Character 3 is locked, so its info says so and Equip keeps character 1.
        Assert.Contains("text_InfoChar:  You are not allowed to use", Commands.Show());
        Play.Do("press SelectLevel.ButEquip");
        Assert.Equal(1, SelectLevel.charIsSelected);

        // Setting char2 to 1 unlocks that character, but closing the panel without Equip still
        // keeps character 1.
        PlayerPrefs.SetInt(StringData.char2, 1);
        Play.Do("press SelectLevel.ButSelectChar", "press SelectLevel.ButChar2");
        Assert.Contains("text_InfoChar: Health: 6000 / Damage: 8 / FireRate: 360", Commands.Show());
        Play.Do("press SelectLevel.ButClosePanelSelectChar");
        Assert.Equal(1, SelectLevel.charIsSelected);
        Play.Do("press SelectLevel.ButSelectChar", "press SelectLevel.ButChar2", "press SelectLevel.ButEquip");
        Assert.Equal(2, SelectLevel.charIsSelected);
        Assert.DoesNotContain("panel_SelectChar", Commands.Show());
        Play.Do("press SelectLevel.ButSelectMap1_Level1", "press SelectLevel.ButStart", "wait 0.2");
        // In the level, the player starts with the 6000 health shown for character 2.
        Assert.Equal(6000, Play.Player.startHealth);

        // Back in the menu, Equip without a tap keeps the equipped character.
        Reload();
        Play.Do("press SelectLevel.ButSelectChar", "press SelectLevel.ButEquip");
        Assert.Equal(2, SelectLevel.charIsSelected);
    }

    [Fact]
    public void GunShopSellsUpgradesUntilTheGunIsMaxedAndNeedsTheCoins()
    {
        Play.Menu();
        // The starting 1000 coins pay for the first 800 upgrade, leaving 200, raising the saved
        // damage to 24 and the next price to 1600.
        Play.Do("press SelectLevel.ButUpgrade", "press SelectLevel.ButUpgradeGun");
        string shown = Commands.Show();
        Assert.Contains("textCoinPlayer: 200", shown);
        Assert.Contains("text_PriceUpgradeGun: 1600", shown);
        Assert.Contains("text_damage: 24", shown);
        Assert.Contains("text_Capacity: 60", shown);
        Assert.Equal(24, PlayerPrefs.GetInt(StringData.damage3Pow));

        // Not enough coins for the next one: nothing changes.
        Play.Do("press SelectLevel.ButUpgradeGun");
        Assert.Equal(200, PlayerPrefs.GetInt(StringData.coinOfPlayer));
        Assert.Equal(1, PlayerPrefs.GetInt(StringData.pow));

        PlayerPrefs.SetInt(StringData.coinOfPlayer, 20000);
        Play.Do("press SelectLevel.ButUpgradeGun", "press SelectLevel.ButUpgradeGun", "press SelectLevel.ButUpgradeGun");
        // Each price doubles, 1600 then 3200 then 6400, leaving 8800 coins. Damage reaches 48, and
        // the upgrade button hides once the gun is maxed.
        Assert.Equal(20000 - 1600 - 3200 - 6400, PlayerPrefs.GetInt(StringData.coinOfPlayer));
        Assert.Equal(48, PlayerPrefs.GetInt(StringData.damage3Pow));
        Assert.False(Menu.but_UpgradeGun.gameObject.activeSelf);

        Play.Do("press SelectLevel.ButNextGun");
        Assert.Contains("text_PriceUpgradeGun: 2500", Commands.Show());
        Play.Do("press SelectLevel.ButPreviousGun", "press SelectLevel.ButPreviousGun");
        Assert.Contains("text_PriceUpgradeGun: 1200", Commands.Show());
        Play.Do("press SelectLevel.ButClosePanelUpgrade");
        Assert.DoesNotContain("panel_Upgrade", Commands.Show());
    }

    [Fact]
    public void SettingsTurnTheMusicAndTheEffectsOffAndOn()
    {
        Play.Menu();
        // Both toggles switch their sound off and the music button shows the off sprite. Toggling
        // music again turns only the music back on.
        Play.Do("press SelectLevel.ButSetting", "press SelectLevel.ButControlSound", "press SelectLevel.ButControlSoundEffect");
        string shown = Commands.Show();
        Assert.Contains("panels: panel_Setting", shown);
        Assert.Contains("music off, effects off", shown);
        Assert.Equal("spriteOffSound", Menu.imgButtonSound.sprite.name);
        Play.Do("press SelectLevel.ButControlSound", "press SelectLevel.ButClosePanelSetting");
        shown = Commands.Show();
        Assert.Contains("music on, effects off", shown);
        Assert.DoesNotContain("panel_Setting", shown);
    }

    [Fact]
    public void FreeGiftNeedsAConnectionThenPlaysTheVideoAndWaitsTwoHours()
    {
        Play.Menu();
        Play.Do("press SelectLevel.ButReciveGift", "press SelectLevel.ButFreeGift");
        Assert.Contains("textInternet: No connection internet", Commands.Show());
        // "net lan" gives a connection. The gift then saves a moment two hours ahead under "time",
        // and a press inside those two hours gets the waiting message.
        Play.Do("net lan", "press SelectLevel.ButFreeGift");
        Assert.InRange(DateTimeUtils.GetInstance().GetDurationMinute("time"), 119.9, 120);
        Play.Do("press SelectLevel.ButFreeGift");
        Assert.Contains("textInternet: After 2 hours you can use this function", Commands.Show());
        Play.Do("press SelectLevel.ButBackPanelReciveGift");
        Assert.DoesNotContain("panelReciveGift", Commands.Show());
    }

    [Fact]
    public void BannerShowsOnALanConnectionAndHidesOnStartOrBack()
    {
        Play.Menu();
        // Without a connection the banner stays hidden. On LAN it shows once the menu reloads, and
        // Start hides it.
        Assert.Contains("banner hidden", Commands.Show());
        Play.Do("net lan");
        Reload();
        Assert.Contains("banner shown", Commands.Show());
        Play.Do("press SelectLevel.ButStart");
        Assert.Contains("banner hidden", Commands.Show());
        Reload();
        // Back from the leaderboard goes to the title scene, scene 0, with the banner hidden.
        Play.Do("press SelectLevel.ButLeaderbroad", "press SelectLevel.ButBack", "wait 0.02");
        string shown = Commands.Show();
        Assert.StartsWith("scene 0 (title)", shown);
        Assert.Contains("banner hidden", shown);
    }
}
