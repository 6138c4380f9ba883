using System;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Starts the game the way the example does, with nothing saved, and plays typed lines.
/// </summary>
public static class Play
{
    private static bool loaded;

    public static void Menu()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        RewardBasedVideoAd.ResetForTests();
        ETCInput.SetAxis("Horizontal", 0);
        ETCInput.SetAxis("Vertical", 0);
        // Static state outlives a scene, as in the engine; a new session starts without it.
        foreach (FieldInfo field in typeof(GameController).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            if (typeof(Delegate).IsAssignableFrom(field.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
            {
                field.SetValue(null, null);
            }
        }
        SelectLevel.charIsSelected = 0;
        SelectLevel.sound = true;
        SelectLevel.soundEffect = true;
        GameController.gameEnd = false;
        UnityEngine.Random.InitState(7);
        if (!loaded)
        {
            Assets.Load();
            loaded = true;
        }
        Scenes.Register();
        Engine.LoadScene(1);
        Engine.RunFrame();
    }

    /// <summary>
    /// Chooses the level on its map page and starts it, as the player does.
    /// </summary>
    public static void Level(int level)
    {
        Menu();
        Do("press SelectLevel.ButSelectMap" + ((level - 1) / 5 + 1) + "_Level" + ((level - 1) % 5 + 1), "press SelectLevel.ButStart", "wait 0.2");
    }

    public static string Do(params string[] lines) => string.Join("\n", lines.Select(Commands.Run).Where(o => o.Length > 0));

    public static T Find<T>() where T : Component => Commands.Active<T>().First();

    public static GameObject Named(string name) => Engine.AllObjects.First(go => go.name == name && go.activeInHierarchy);

    public static PlayerHealth Player => Find<PlayerHealth>();

    public static EnemyHealth Enemy(string name) => Commands.Active<EnemyHealth>().First(e => e.name == name);

    /// <summary>
    /// Switches off every other enemy of the level, to watch one alone.
    /// </summary>
    public static EnemyHealth Alone(EnemyHealth enemy)
    {
        foreach (EnemyHealth other in Commands.Active<EnemyHealth>().Where(e => e != enemy).ToList())
        {
            other.gameObject.SetActive(false);
        }
        return enemy;
    }

    /// <summary>
    /// How many objects of that name are switched on.
    /// </summary>
    public static int Active(string name) => Engine.AllObjects.Count(go => go.name == name && go.activeInHierarchy);

    /// <summary>
    /// Runs frames until done, for at most the seconds given.
    /// </summary>
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        for (int frame = 0; frame < seconds / Engine.frameStep && !done(); frame++)
        {
            Engine.RunFrame();
        }
        return done();
    }
}
