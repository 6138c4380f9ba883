/*
 * Turns each typed line into one action: invoking a public parameterless method on an active
 * component, setting the joystick axes, advancing the engine clock, changing network reachability,
 * or describing the screen as text. Run dispatches on the first word. Press and Stick find their
 * targets through Active, which scans the active objects in Engine.AllObjects. Show gathers the
 * scene, panels, texts, bars, level-select state, end screen, boss, player and pick-ups into
 * lines. An empty reply means the action succeeded with nothing to print, and Program then prints
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns the player's typed lines into input, as the engine passes on touches, and prints what the
/// screen shows.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Each direction gives horizontal and vertical axis values of -1, 0 or 1. "release" is (0, 0),
    /// which Stick turns into a touch-up.
    /// </summary>
    private static readonly Dictionary<string, (int h, int v)> directions = new Dictionary<string, (int, int)>
    {
        ["right"] = (1, 0), ["left"] = (-1, 0), ["up"] = (0, 1), ["down"] = (0, -1), ["upright"] = (1, 1),
        ["upleft"] = (-1, 1), ["downright"] = (1, -1), ["downleft"] = (-1, -1), ["release"] = (0, 0)
    };

    /// <summary>
    /// Only images with these names report a fill amount in Show. All other images are left out of
    /// the bars line.
    /// </summary>
    private static readonly string[] bars = { "imgHealth", "img_CapacityBullet", "imgHealthBoss", "imgLoading", "img_Damage", "img_Capacity" };

    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // Both branches give the first word, so the switch sees that word, or null when the
            // line is empty or all spaces, which returns an empty reply.
            switch (words.Length == 2 ? words[0] : words.FirstOrDefault())
            {
                case null:
                    return "";
                case "press":
                    return Press(words[1]);
                // An unknown direction fails the guard and falls through to the "unknown line"
                // reply.
                case "stick" when directions.ContainsKey(words[1]):
                    return Stick(directions[words[1]]);
                // The invariant culture makes "0.5" parse the same on any locale. A non-number
                // falls through as unknown.
                case "wait" when float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    Engine.Run(seconds);
                    return "";
                // Only "lan" and "none" are accepted; any other word is reported as an unknown
                // line.
                case "net" when words[1] == "lan" || words[1] == "none":
                    Application.internetReachability = words[1] == "lan" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return "";
                case "show":
                    return Show();
            }
        }
        catch (TargetInvocationException e)
        {
            return "exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message;
        }
        // Reached when no case matched or a guard failed; the whole line is echoed back.
        return "unknown line, skipped: " + line;
    }

    /// <summary>
    /// A button press: the public method on the active component of that type.
    /// </summary>
    private static string Press(string target)
    {
        // The target must be exactly "Type.Method". For example, "SelectLevel.Play" looks up
        // SelectLevel in the assembly that holds GameController. Any other number of dots gives a
        // null type and "no button".
        string[] parts = target.Split('.');
        Type type = parts.Length == 2 ? typeof(GameController).Assembly.GetType(parts[0]) : null;
        // Only public instance methods with no parameters match, which is why Invoke below passes
        // no arguments.
        MethodInfo method = type?.GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
        if (method == null)
        {
            return "no button " + target;
        }
        // When several components of the type are active, the first one found in Engine.AllObjects
        // order receives the press.
        Component component = Active(type).FirstOrDefault();
        if (component == null)
        {
            return "no active " + parts[0];
        }
        method.Invoke(component, null);
        return "";
    }

    private static string Stick((int h, int v) direction)
    {
        // The axes are set before the joystick check, so they change even when no joystick is
        // active.
        ETCInput.SetAxis("Horizontal", direction.h);
        ETCInput.SetAxis("Vertical", direction.v);
        EventJoyStick joyStick = Active<EventJoyStick>().FirstOrDefault();
        if (joyStick == null)
        {
            return "no joystick here";
        }
        // A diagonal calls two handlers: upright (1, 1) calls DownRight, then DownUp. Release
        // calls only TouchUp, because every comparison below fails for zero.
        if (direction == (0, 0))
        {
            joyStick.TouchUp();
        }
        if (direction.h > 0)
        {
            joyStick.DownRight();
        }
        if (direction.h < 0)
        {
            joyStick.DownLeft();
        }
        if (direction.v > 0)
        {
            joyStick.DownUp();
        }
        if (direction.v < 0)
        {
            joyStick.DownDown();
        }
        return "";
    }

    /// <summary>
    /// Builds GameObject.GetComponent&lt;type&gt; by reflection so a runtime Type can be used, and
    /// drops objects without that component. The query is lazy and rescans the objects each time it
    /// is enumerated.
    /// </summary>
    public static IEnumerable<Component> Active(Type type)
    {
        MethodInfo get = typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type);
        return Engine.AllObjects.Where(go => go.activeInHierarchy).Select(go => (Component)get.Invoke(go, null)).Where(c => c != null);
    }

    public static IEnumerable<T> Active<T>() where T : Component => Active(typeof(T)).Cast<T>();

    /// <summary>
    /// What the screen shows: the scene, open panels, texts, bars, and the state of play.
    /// </summary>
    public static string Show()
    {
        // Build index 0 is the title, 1 the menu, and n ≥ 2 is level n - 1; for example, index 4
        // reads "level 3". A time scale of 0 is reported as paused.
        int scene = SceneManager.GetActiveScene().buildIndex;
        var lines = new List<string> { "scene " + scene + (scene == 0 ? " (title)" : scene == 1 ? " (menu)" : " (level " + (scene - 1) + ")") + (Time.timeScale == 0 ? ", paused" : "") };
        List<GameObject> shown = Engine.AllObjects.Where(go => go.activeInHierarchy).ToList();
        // Requiring a parent leaves out the root Canvas object, whose name the menu layout also
        // registers as a panel.
        List<string> panels = shown.Where(go => Scenes.panels.Contains(go.name) && go.transform.parent != null).Select(go => go.name).ToList();
        if (panels.Count > 0)
        {
            lines.Add("panels: " + string.Join(", ", panels));
        }
        // Empty texts are skipped. Newlines become " / " so each text stays on one output line.
        foreach (Text text in Active<Text>().Where(t => t.text.Length > 0))
        {
            lines.Add(text.name + ": " + text.text.Replace("\n", " / "));
        }
        // Named image fills and all slider values are printed with two decimals in the invariant
        // culture; for example, 0.5 prints as "0.50".
        var fills = Active<Image>().Where(i => bars.Contains(i.name)).Select(i => i.name + " " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture))
            .Concat(Active<Slider>().Select(s => s.name + " " + s.value.ToString("0.00", CultureInfo.InvariantCulture))).ToList();
        if (fills.Count > 0)
        {
            lines.Add("bars: " + string.Join(", ", fills));
        }
        SelectLevel select = Active<SelectLevel>().FirstOrDefault();
        if (select != null)
        {
            // A level counts as open when its Button is enabled, numbered from 1, with "*" when it
            // shows the boss sprite. Closed ones map to null and are filtered out, so buttons 1
            // and 2 open with the second a boss gives "1 2*".
            lines.Add("open levels: " + string.Join(" ", select.imgButSelectLevel.Select((b, i) => b.GetComponent<Button>().enabled ? (i + 1) + (b.sprite == select.spriteButSelectLevelBossLight ? "*" : "") : null).Where(s => s != null))
                + ", map page " + SelectLevel.currentMap + " (x " + Active<MovePanelSelectLevel>().First().rectTransform.localPosition.x + "), character " + SelectLevel.charIsSelected
                + ", music " + (FindMusic()?.isPlaying == true ? "on" : "off") + ", effects " + (SelectLevel.soundEffect ? "on" : "off"));
        }
        GameController controller = Active<GameController>().FirstOrDefault();
        // Reported only while the end canvas itself is active. It gives the animation on track 0
        // (empty when that track has no entry) and the number of active stars.
        if (controller != null && controller.canvasEndGame.activeSelf)
        {
            lines.Add("end screen: " + controller.skeletonGraphicEndGame.AnimationState.GetCurrent(0)?.AnimationName + ", stars " + controller.star.Count(s => s.gameObject.activeSelf));
        }
        // Each boss's position is printed to one decimal.
        if (Active<CameraFollowGameObject>().Any(c => c.hasBoss))
        {
            lines.Add("camera held for the boss fight" + string.Concat(Active<EnemyHealth>().Where(e => e.isBoss).Select(b =>
                string.Format(CultureInfo.InvariantCulture, ", {0} at ({1:0.0}, {2:0.0})", b.name, b.transform.position.x, b.transform.position.y))));
        }
        // Facing is read from the skeleton's X flip: flipped means left.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            PlayerHealth health = player.GetComponent<PlayerHealth>();
            lines.Add(string.Format(CultureInfo.InvariantCulture, "player at ({0:0.0}, {1:0.0}) facing {2}, health {3}/{4}, gun {5}",
                player.transform.position.x, player.transform.position.y, player.GetComponent<SkeletonAnimation>().Skeleton.FlipX ? "left" : "right",
                health.currentHealth, health.startHealth, player.GetComponent<PlayerController>().currentGun));
        }
        // Only level scenes list enemies and pick-ups. Dead enemies are not counted. Pick-ups are
        // found by tag: items show their typeItem, coins their object name.
        if (scene > 1)
        {
            lines.Add("enemies alive " + Active<EnemyHealth>().Count(e => !e.isDead));
            List<string> pickUps = shown.Where(go => new[] { "Item", "Vang", "Bac", "Dong" }.Contains(go.tag)).Select(go => string.Format(CultureInfo.InvariantCulture,
                "{0} at ({1:0.0}, {2:0.0})", go.GetComponent<ItemControl>() is ItemControl item ? "item type " + item.typeItem : go.name, go.transform.position.x, go.transform.position.y)).ToList();
            if (pickUps.Count > 0)
            {
                lines.Add("pick-ups: " + string.Join(", ", pickUps));
            }
        }
        // Grenades default to 5 when nothing is saved. The banner counts as hidden when there is
        // no banner at all.
        lines.Add("coins " + PlayerPrefs.GetInt(StringData.coinOfPlayer) + ", grenades " + PlayerPrefs.GetInt(StringData.totalBoom, 5)
            + ", banner " + (Banner()?.IsShowing == true ? "shown" : "hidden"));
        return string.Join(Environment.NewLine, lines);
    }

    private static AudioSource FindMusic() => Active<AudioSource>().FirstOrDefault(a => a.name == "music");

    /// <summary>
    /// Reads AdsController's private bannerView field by reflection, and returns null when no
    /// AdsController instance exists.
    /// </summary>
    private static BannerView Banner() => AdsController.Instance == null ? null
        : (BannerView)typeof(AdsController).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdsController.Instance);
}
