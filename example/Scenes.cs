/*
 * Builds each scene's objects in code and registers one builder per build index with Engine. Every
 * root created through Make waits inactive in roots until Finish switches them all on, so all
 * fields are set before anything is enabled. Wire fills a component's public fields from named
 * values, sibling components, data assets and Spine attributes. Ui creates the UI placeholders
 * still missing from a layout string and hides the listed ones. Within BuildLevel, the prefabs
 * must be built before the player and enemies, because their fields look prefabs up by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out each scene with blank placeholders, as the engine loads a scene file: the objects are
/// built inactive, their fields are set, then they are switched on in order. Build index 0 is the
/// title, 1 the menu and level + 1 each level.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Mask shifts 1 left by each of these; for example, Mask(layerEnemy, layerBarrier) is 1
    /// &lt;&lt; 11 | 1 &lt;&lt; 27.
    /// </summary>
    public const int layerPlayer = 9, layerGround = 10, layerEnemy = 11, layerChuteCut = 12, layerHigh = 14, layerBarrier = 27;

    /// <summary>
    /// Root objects waiting for Finish. Finish empties the list so the next scene starts fresh.
    /// </summary>
    private static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// The names of the UI panels, for the host's display.
    /// </summary>
    public static readonly HashSet<string> panels = new HashSet<string>();
    /// <summary>
    /// Filled by each level build. BuildPlayer and BuildEnemy index it by name, so they must run
    /// after BuildPrefabs.
    /// </summary>
    private static Dictionary<string, GameObject> prefabs;

    /// <summary>
    /// Reads Assets.levels.Length, so Assets.Load must have run. Level 3, for example, is
    /// registered at build index 4.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, () => { });
        Engine.RegisterScene(1, BuildMenu);
        for (int level = 1; level <= Assets.levels.Length; level++)
        {
            // The copy gives each lambda its own value. The for loop's variable is shared across
            // iterations, so every lambda would otherwise see the final value, Length + 1.
            int number = level;
            Engine.RegisterScene(level + 1, () => BuildLevel(number));
        }
    }

    private static void BuildMenu()
    {
        MakeCamera();
        // The first AudioSource of the scene is the music, which SelectLevel turns on and off.
        AudioSource music = Make("music").AddComponent<AudioSource>();
        // The music only starts if the sound setting is on.
        if (SelectLevel.sound)
        {
            music.Play();
        }
        Wire(Make("AdsController").AddComponent<AdsController>(), Field("idBanner", "banner"), Field("idInterstitial", "interstitial"));
        Transform canvas = Make("Canvas").transform;
        GameObject panelMap = Make("panelMap", canvas);
        panelMap.AddComponent<RectTransform>();
        // One button per level, five per map page, 200 apart, with pages 1280 apart. For example,
        // i = 7 gives 7 / 5 = 1 and 7 % 5 = 2, so x = 1280 + 400 = 1680.
        var buttons = new Image[Assets.levels.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = Make("level" + (i + 1), panelMap.transform, i / 5 * 1280 + i % 5 * 200, 0).AddComponent<Image>();
            // Buttons start with Button disabled, which Show reports as a closed level.
            buttons[i].gameObject.AddComponent<Button>().enabled = false;
        }
        // The weapon data are matched by type to ScriptableObject fields. The characters,
        // conditions and level buttons are matched by field name.
        SelectLevel select = Wire(Make("SelectLevel", canvas).AddComponent<SelectLevel>(),
            Assets.weapons.bullet3Pow, Assets.weapons.bulletLaze, Assets.weapons.bulletRocket,
            Field("dataChar1", Assets.players[0]), Field("dataChar2", Assets.players[1]), Field("dataChar3", Assets.players[2]),
            Field("dataCondition", Assets.conditions), Field("imgButSelectLevel", buttons));
        // Ui runs after Wire and skips fields that are already set, so the buttons and data above
        // are kept.
        Ui(select, canvas,
            "Canvas: textCoinPlayer but_NextMap but_PreviousMap; panel_SelectChar: but_Char1 but_Char2 but_Char3 text_InfoChar; " +
            "panel_Setting: imgButtonSound imgButtonSoundEffect; panel_ShowInfo: textLevel text_Condition; loading: imgMap1 imgMap2 imgLoading; " +
            "panelReciveGift: textInternet butFree; panel_Upgrade: skeletonGraphic img_NameGun text_PriceUpgradeGun text_damage text_DamageUp " +
            "text_FireRate text_Capacity text_CapacityUp img_Damage img_FireRate img_Capacity img_DamageUp img_CapacityUp but_UpgradeGun",
            "panel_SelectChar panel_Setting panel_ShowInfo loading panelReciveGift panel_Upgrade but_PreviousMap imgMap1 imgMap2 textInternet butFree");
        // The map arrows are read from select, where Ui has just created them, so this line must
        // come after Ui.
        Wire(panelMap.AddComponent<MovePanelSelectLevel>(), Field("speed", 2560f), Field("butNextMap", select.but_NextMap), Field("butPreviousMap", select.but_PreviousMap));
        Finish();
    }

    private static void BuildLevel(int level)
    {
        // Levels are numbered from 1, so level 1 reads entry 0.
        Assets.Level data = Assets.levels[level - 1];
        GameObject camera = MakeCamera();
        CameraFollowGameObject follow = camera.AddComponent<CameraFollowGameObject>();
        // The flying bosses' stops, on the play plane (the camera stands 10 units in front of it).
        foreach ((string name, float x) in new[] { ("posLeftCam", -5f), ("posCenterCam", 0f), ("posRightCam", 5f) })
        {
            // Make places the stop at (x, 2, 0); the z of 10 is then set here.
            Make(name, camera.transform, x, 2).transform.localPosition = new Vector3(x, 2, 10);
        }
        // Centred at x 35 and 100 wide, the ground spans -15 to 85. With a height of 2 at y -1,
        // its top is at y 0, where the player's 1.6-tall box at y 0.8 has its feet.
        Solid("Ground", layerGround, 35, -1, 100, 2);
        // The level's ends: the way starts at the left wall and the boss arena ends at the right one.
        Solid("WallLeft", layerGround, -10.5f, 5, 1, 10);
        Solid("WallRight", layerGround, 70, 5, 1, 10);
        // A jump lifts the feet about 2.1, over the platform's top at 2.0; its underside at 1.7
        // clears the player and the soldiers, who stand 1.6 tall.
        Solid("Platform", layerHigh, 32, 1.85f, 4, 0.3f);
        // The barrier has its own layer, which is in the mask of the player's laser but not in the
        // mask of the bullets.
        Solid("Barrier", layerBarrier, 45, 0.75f, 0.6f, 1.5f).AddComponent<BarrierControl>();
        // A trigger, not a floor: it spans x 28 to 36 at height 5, above the platform.
        Solid("ChuteCut", layerChuteCut, 32, 5, 8, 0.5f).GetComponent<BoxCollider2D>().isTrigger = true;
        // Only the first plane entry shapes the path. For a plane at x 20, the entry point is (24,
        // 6) and the loop runs from (12, 6) to (28, 6.5).
        Assets.EnemyPlace plane = data.enemies.FirstOrDefault(e => e.kind == "plane");
        if (plane != null)
        {
            // Planes fly in from where they stand, then patrol a loop over the way ahead.
            Make("PathControl").AddComponent<PathControl>().paths = new[]
            {
                new PathControl.PathPoints { Path = { new Vector3(plane.x + 4, 6) } },
                new PathControl.PathPoints { Path = { new Vector3(plane.x - 8, 6), new Vector3(plane.x + 8, 6.5f) } }
            };
        }
        Transform prefabRoot = Make("Prefabs").transform;
        // Taking the prefab root out of roots keeps it inactive after Finish, so everything under
        // it stays switched off as templates for the pool.
        roots.Remove(prefabRoot.gameObject);
        prefabs = BuildPrefabs(prefabRoot);
        Make("ObjectPool").AddComponent<ObjectPool>().objectPrefabs = prefabs.Values.ToArray();
        // The player is built before the GameController, whose wiring reads the player's
        // PlayerShoot data.
        GameObject player = BuildPlayer();
        Make("EventJoyStick").AddComponent<EventJoyStick>();
        foreach (Assets.EnemyPlace place in data.enemies)
        {
            BuildEnemy(place);
        }
        // The victory trigger is 8 tall, standing at x 60 between the barrier at 45 and the right
        // wall at 70.
        GameObject victory = Make("Victory", null, 60, 3);
        victory.tag = "Victory";
        Box(victory, 1, 8, true);
        GameController controller = Wire(Make("GameController").AddComponent<GameController>(),
            Assets.weapons.bullet3Pow, Assets.weapons.bulletLaze, Assets.weapons.bulletRocket, player.GetComponent<PlayerShoot>().dataPlayer,
            Field("targetVictory", victory.transform), Field("camFollowPlayer", follow),
            Field("boss", data.boss == null ? null : BuildBoss(data.boss, prefabRoot)));
        // Conditions are indexed by level - 1, the same as the level list.
        if (Assets.conditions[level - 1].checkRescueHostage)
        {
            // The hostage waits on the high platform, for a player who jumps up to it.
            GameObject hostage = Make("Hostage", null, 33, 2.8f);
            Box(hostage, 0.8f, 1.6f, true);
            Wire(hostage.AddComponent<HostageControl>(), Field("gameController", controller));
        }
        Transform canvas = Make("Canvas").transform;
        // The empty "objectWarning:" group still registers the name, so Ui creates that GameObject
        // field under the canvas. The lines below need it to exist.
        Ui(controller, canvas,
            "canvasControl: textTimePlay sliderMap textTotalBoom imgHealth img_CapacityBullet; healthBoss: imgHealthBoss; objectWarning:; " +
            "canvasEndGame: skeletonGraphicEndGame textCoindition img_Condition1 img_Condition2 img_Condition3 text_CoinReceive text_CoinBonus " +
            "img_CoinReceive img_CoinBonus star*3 butRestart butContinue; panel_Pause: textCondition_Pause; panel_Upgrade: skeletonGraphicItem " +
            "textCoinPlayer img_NameGun text_PriceUpgradeGun text_damage text_DamageUp text_FireRate text_Capacity text_CapacityUp img_Damage " +
            "img_FireRate img_Capacity img_DamageUp img_CapacityUp but_UpgradeGun",
            "healthBoss objectWarning canvasEndGame panel_Pause panel_Upgrade star1 star2 star3");
        controller.objectWarning.AddComponent<HideObject>();
        Make("arrow", controller.canvasControl.transform, 0, 300).AddComponent<ArrowMove>();
        Finish();
    }

    private static GameObject BuildPlayer()
    {
        // A selection of 0 is treated as character 1. Characters 1 to 3 read players[0] to
        // players[2].
        PlayerData data = Assets.players[Math.Max(SelectLevel.charIsSelected, 1) - 1];
        GameObject go = Body("Player", layerPlayer, 0, 0.8f, "player", 0.8f, 1.6f, true);
        go.tag = "Player";
        GameObject laze = Make("laze", go.transform);
        LineRenderer line = laze.AddComponent<LineRenderer>();
        GameObject effectLaze = Make("effectLaze", go.transform);
        GameObject knife = Make("knife", go.transform);
        Box(knife, 2.4f, 1.6f, true);
        Wire(knife.AddComponent<PlayerKnifeAttack>(), Field("damage", 30));
        // The knife hitbox is made inactive under the player, so it starts off.
        knife.SetActive(false);
        var scripts = new Component[]
        {
            go.AddComponent<PlayerController>(), go.AddComponent<PlayerControlAnimation>(), go.AddComponent<PlayerShoot>(),
            go.AddComponent<PlayerTargetGun>(), go.AddComponent<PlayerMoverment>(), go.AddComponent<PlayerHealth>(),
            go.AddComponent<PlayerGetItem>(), go.AddComponent<PlayerCheckEnemyBack>()
        };
        // Every script receives the same list. Wire only sets fields whose names or types match,
        // so one list serves all eight scripts.
        foreach (Component script in scripts)
        {
            Wire(script, data, Assets.weapons.bulletLaze,
                Field("gameObjectLaze", laze), Field("gameObjectEffectLaze", effectLaze), Field("laze", laze), Field("effectLaze", effectLaze),
                Field("effectLazeTouch", effectLaze), Field("lineRenderer", line), Field("knife", knife),
                Field("boom", prefabs["Boom"]), Field("forceAttackBoom", 300f), Field("forceJump", 20f), Field("timeJump", 1f),
                Field("bulletAk", prefabs["BulletAk"]), Field("bullet_3pow", prefabs["Bullet3Pow"]), Field("bulletRocket", prefabs["BulletRocket"]),
                Field("ziseBox", new Vector2(0.8f, 1.2f)), Field("layerMask", Mask(layerEnemy)), Field("layerMaskLaze", Mask(layerEnemy, layerBarrier)));
        }
        return go;
    }

    private static void BuildEnemy(Assets.EnemyPlace place)
    {
        // The kind must be a key both here and in the control table below; an unknown kind throws
        // KeyNotFoundException.
        EnemyData data = Assets.enemies[place.kind];
        // Flyers use their own skeleton and get no Rigidbody2D. Walkers share the soldier
        // skeleton. A plane's box is 2 wide instead of 0.8.
        bool flies = place.kind == "insect" || place.kind == "plane";
        GameObject go = Body(data.name, layerEnemy, place.x, place.y, flies ? place.kind : "soldier", place.kind == "plane" ? 2 : 0.8f, 1.6f, !flies);
        // Every kind starting with "parachutist" sets the flag, which covers all three parachutist
        // kinds.
        Wire(go.AddComponent<EnemyHealth>(), data, Field("isPlane", place.kind == "plane"), Field("isParachutist", place.kind.StartsWith("parachutist")));
        Type control = new Dictionary<string, Type>
        {
            ["knife"] = typeof(EnemyKnifeControl), ["rifle"] = typeof(EnemyRifleControl), ["grenade"] = typeof(EnemyGrenadeControl),
            ["shotgun"] = typeof(EnemyShotGun), ["rocket"] = typeof(EnemyRocketControl), ["insect"] = typeof(EnemyInsectControl),
            ["plane"] = typeof(EnemyPlaneControl), ["parachutist"] = typeof(EnemyParachutist),
            ["parachutistKnife"] = typeof(EnemyParachutisKnife), ["parachutistGrenade"] = typeof(EnemyParachutistGrenade)
        }[place.kind];
        GameObject knifeBox = null;
        if (control == typeof(EnemyKnifeControl) || control == typeof(EnemyParachutisKnife))
        {
            // The knife hitbox, on while a strike lands.
            knifeBox = Make("boundingBox", go.transform, 0, 0.2f);
            Box(knifeBox, 2.4f, 0.6f);
            Wire(knifeBox.AddComponent<EnemyKnifeAttack>(), data, Field("effectKnifeCut", prefabs["effectKnifeCut"]));
            knifeBox.SetActive(false);
        }
        // A control type without one of these fields simply ignores that value. A null knifeBox
        // matches its name first, and Wire skips null, so boundingBox is left unset.
        Wire(go.AddComponent(control), data, Field("layerMask", Mask(layerPlayer)), Field("boundingBox", knifeBox),
            Field("bulletEnemy", prefabs["BulletEnemy"]), Field("bullet", prefabs["BulletEnemyRocket"]), Field("boom", prefabs["BoomEnemy"]),
            Field("forceAttackBoom", 60f));
    }

    private static GameObject BuildBoss(string name, Transform prefabRoot)
    {
        EnemyData data = Assets.enemies[name];
        // Boss2 and Boss32 hover at y 6 with a 2-tall box. The others stand at y 1.5 and are 3
        // tall. Only Boss31 gets a Rigidbody2D.
        bool flies = name == "Boss2" || name == "Boss32";
        GameObject go = Body(name, layerEnemy, 66, flies ? 6 : 1.5f, name, 2, flies ? 2 : 3, name == "Boss31", prefabRoot);
        Wire(go.AddComponent<EnemyHealth>(), data, Field("isBoss", true));
        switch (name)
        {
            case "Boss1":
                // Boss1's damage trigger sits 1.5 to its left and is 1.2 wide and 3 tall.
                Wire(Trigger("dum", go, -1.5f, 1.2f, 3).AddComponent<Boss_1Dum>(), data);
                Wire(go.AddComponent<Boss_1Control>(), data, Field("bullet", prefabs["BulletBoss1"]));
                break;
            case "Boss2":
                Wire(go.AddComponent<Boss_2Control>(), data);
                break;
            case "Boss31":
                // The chem spray and the landing of the jump hurt; they are on only during those attacks.
                GameObject chem = Trigger("boundingBoxChem", go, -1.5f, 2, 2.5f);
                GameObject jump = Trigger("boundingBoxJump", go, 0, 3, 3);
                Wire(chem.AddComponent<Boss_1Dum>(), data);
                Wire(jump.AddComponent<Boss_1Dum>(), data);
                chem.SetActive(false);
                jump.SetActive(false);
                // A trigger 4 units to the left of Boss31, 3 wide and 2.5 tall.
                GameObject touch = Trigger("boundingBoxTouch", go, -4, 3, 2.5f);
                Wire(go.AddComponent<Boss31Control>(), data, Field("boss31Attack", Trigger("attackZone", go, -2, 2, 2.5f).AddComponent<Boss31Attack>()),
                    Field("boss31TouchPlayer", touch.AddComponent<Boss31TouchPlayer>()), Field("boundingBoxChem", chem),
                    Field("boundingBoxTouch", touch), Field("boundingBoxJump", jump), Field("force", 40f), Field("forceJump", 60f));
                break;
            case "Boss32":
                Wire(go.AddComponent<Boss32Control>(), data);
                break;
        }
        return go;
    }

    /// <summary>
    /// Every prefab the scripts ask the pool for by name, kept under an inactive root.
    /// </summary>
    private static Dictionary<string, GameObject> BuildPrefabs(Transform root)
    {
        // Each prefab is stored under its own name; a later add with the same name would replace
        // the earlier one.
        var found = new Dictionary<string, GameObject>();
        Func<string, GameObject> add = name => found[name] = Make(name, root);
        // Every projectile gets a renderer, a Rigidbody2D with the given gravity scale, and a 0.3
        // × 0.3 collider.
        Func<string, float, bool, GameObject> bullet = (name, gravity, trigger) =>
        {
            GameObject go = add(name);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<Rigidbody2D>().gravityScale = gravity;
            Box(go, 0.3f, 0.3f, trigger);
            return go;
        };
        Assets.Weapons weapons = Assets.weapons;
        Wire(bullet("BulletAk", 0, true).AddComponent<BulletAkControl>(), weapons.bulletAk);
        Wire(bullet("Bullet3Pow", 0, true).AddComponent<Bullet3PowControl>(), weapons.bullet3Pow);
        Wire(bullet("BulletRocket", 0, true).AddComponent<BulletRocketControl>(), weapons.bulletRocket, Field("layerMaskEnemy", Mask(layerEnemy)));
        Wire(bullet("Boom", 1, false).AddComponent<BoomControl>(), weapons.boom, Field("layerMaskTarget", Mask(layerEnemy)));
        Wire(bullet("BoomEnemy", 1, false).AddComponent<BoomControl>(), weapons.boomEnemy, Field("layerMaskTarget", Mask(layerPlayer)));
        // The two entries with speed 0 and gravity 1 are the only ones here that fall.
        foreach ((string name, float speed, int damage, float gravity) in new[]
        {
            ("BulletEnemy", 8f, 0, 0f), ("BulletEnemyInsect", 5f, 20, 0f), ("BulletEnemyPlane", 5f, 30, 0f), ("BulletBoss1", 8f, 60, 0f),
            ("BulletBoss32", 5f, 40, 0f), ("BulletBoomBoss32", 4f, 100, 0f), ("bulletBoss2_Shoot1", 0f, 60, 1f), ("boomBoss31", 0f, 50, 1f)
        })
        {
            Wire(bullet(name, gravity, true).AddComponent<BulletEnemyControl>(), Field("speedMove", speed), Field("damge", damage));
        }
        Wire(bullet("BulletEnemyRocket", 0, true).AddComponent<BulletEnemyRocketControl>(), Field("speedMove", 6f), Field("damge", 80));
        // The boss bomb lands on the ground and freezes the player it touches.
        found["boomBoss31"].tag = "BoomBoss31";
        // This second collider is the same size but not a trigger, unlike the one the bullet
        // helper gave it.
        found["boomBoss31"].AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        GameObject item = add("Item");
        item.tag = "Item";
        Box(item, 0.6f, 0.6f, true);
        // Each of the five item looks is an empty child named after it.
        item.AddComponent<ItemControl>().looks = new[] { "Item3Pow", "ItemLaze", "ItemRocket", "ItemBoom", "ItemHeal" }.Select(n => Make(n, item.transform)).ToArray();
        foreach ((string name, string tag) in new[] { ("Item_Vang", "Vang"), ("Item_Bac", "Bac"), ("Item_Dong", "Dong") })
        {
            GameObject coin = add(name);
            coin.tag = tag;
            Box(coin, 0.6f, 0.6f, true);
        }
        add("effectKnifeCut");
        add("2D_Buff_03");
        // The three popups only get HideObject.
        foreach (string popup in new[] { "10", "5", "2" })
        {
            add(popup).AddComponent<HideObject>();
        }
        return found;
    }

    private static GameObject MakeCamera()
    {
        // Make places the camera at (0, 3, 0); the next line moves it to z -10, 10 units in front
        // of the play plane.
        GameObject camera = Make("Main Camera", null, 0, 3);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 3, -10);
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// A root object is made inactive and switched on by Finish; a child takes its parent's state.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // A root is switched off and queued for Finish.
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            // Passing false keeps the position local, so the localPosition set below is relative
            // to the parent.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Roots are switched on in the order they were made, and the list is then cleared.
    /// </summary>
    private static void Finish()
    {
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        roots.Clear();
    }

    private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    private static GameObject Solid(string name, int layer, float x, float y, float width, float height)
    {
        GameObject go = Make(name, null, x, y);
        go.layer = layer;
        Box(go, width, height);
        return go;
    }

    /// <summary>
    /// The trigger sits on its parent's centre line, offset by x only, and is always a trigger
    /// collider.
    /// </summary>
    private static GameObject Trigger(string name, GameObject parent, float x, float width, float height)
    {
        GameObject go = Make(name, parent.transform, x, 0);
        Box(go, width, height, true);
        return go;
    }

    /// <summary>
    /// A character: skeleton, renderer, collider and, for what walks or falls, a body.
    /// </summary>
    private static GameObject Body(string name, int layer, float x, float y, string skeleton, float width, float height, bool body, Transform parent = null)
    {
        GameObject go = Make(name, parent, x, y);
        go.layer = layer;
        go.AddComponent<SkeletonAnimation>().skeletonDataAsset = Assets.skeletons.GetValueOrDefault(skeleton);
        go.AddComponent<MeshRenderer>();
        if (body)
        {
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
        }
        Box(go, width, height);
        return go;
    }

    /// <summary>
    /// For example, Mask(layerPlayer) is 512, and Mask(layerEnemy, layerBarrier) is 2048 |
    /// 134217728 = 134219776.
    /// </summary>
    private static LayerMask Mask(params int[] layers) => layers.Aggregate(0, (mask, layer) => mask | 1 << layer);

    private static (string, object) Field(string name, object value) => (name, value);

    /// <summary>
    /// Sets the public fields a scene file would: the named values given, other components of the
    /// same object by type, the data assets given by type, and Spine names by field name (the
    /// placeholder skeletons use the scripts' field names as their bone, animation and event names).
    /// </summary>
    private static T Wire<T>(T component, params object[] values) where T : Component
    {
        // Only public instance fields are considered, and a null pick leaves the field as it was.
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            object value = Pick(component.gameObject, field, values);
            if (value != null)
            {
                field.SetValue(component, value);
            }
        }
        return component;
    }

    /// <summary>
    /// The order matters. A named value wins (the first match in the list), then Spine strings,
    /// then AudioSource. AudioSource must come before the general Component case, which would only
    /// look the source up on the same object. Data assets are tried only after components.
    /// </summary>
    private static object Pick(GameObject go, FieldInfo field, object[] values)
    {
        foreach (object value in values)
        {
            if (value is ValueTuple<string, object> named && named.Item1 == field.Name)
            {
                return named.Item2;
            }
        }
        Type type = field.FieldType;
        if (type == typeof(string) && field.GetCustomAttributes().Any(a => a.GetType().Namespace == "Spine.Unity"))
        {
            return field.Name;
        }
        if (type == typeof(AudioSource))
        {
            // Each AudioSource field gets its own new child, so each of the player's eight scripts
            // gets its own sources.
            return Make(field.Name, go.transform).AddComponent<AudioSource>();
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            // This returns null when the object lacks that component, and Wire then leaves the
            // field unset.
            return typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(go, null);
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            // Takes the first given value of the field's type; for example, in BuildPlayer a
            // PlayerData field receives data.
            return values.FirstOrDefault(type.IsInstanceOfType);
        }
        // A nested serializable class gets a fresh instance whose Spine-attributed strings are set
        // to their own field names; its other fields keep their defaults.
        if (type.IsNested && Attribute.IsDefined(type, typeof(SerializableAttribute)) && type.IsClass && !type.IsArray)
        {
            object inner = Activator.CreateInstance(type);
            foreach (FieldInfo innerField in type.GetFields())
            {
                if (innerField.GetCustomAttributes().Any(a => a.GetType().Namespace == "Spine.Unity"))
                {
                    innerField.SetValue(inner, innerField.Name);
                }
            }
            return inner;
        }
        return null;
    }

    /// <summary>
    /// Makes the owner's empty UI fields as placeholders under the canvas. The layout names each
    /// panel and what sits in it ("panel: field field; ..."; "star*3" is an array of three); the
    /// hidden names start switched off.
    /// </summary>
    private static void Ui(Component owner, Transform canvas, string layout, string hidden)
    {
        // For example, the group "canvasEndGame: … star*3 …" records star under canvasEndGame with
        // a count of 3, and a group with no entries still adds its panel name. The panels set is
        // static, so it keeps the names from every scene built.
        var parentOf = new Dictionary<string, string>();
        var counts = new Dictionary<string, int>();
        foreach (string group in layout.Split(';'))
        {
            string[] parts = group.Split(':');
            panels.Add(parts[0].Trim());
            foreach (string entry in parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameCount = entry.Split('*');
                parentOf[nameCount[0]] = parts[0].Trim();
                counts[nameCount[0]] = nameCount.Length > 1 ? int.Parse(nameCount[1]) : 1;
            }
        }
        FieldInfo[] fields = owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        foreach (FieldInfo field in fields)
        {
            // Panels are made first, under the canvas, so the second pass can find them and place
            // children inside.
            if (field.FieldType == typeof(GameObject) && panels.Contains(field.Name))
            {
                field.SetValue(owner, Make(field.Name, canvas));
            }
        }
        var uiTypes = new[] { typeof(Text), typeof(Image), typeof(Slider), typeof(Button), typeof(SkeletonGraphic), typeof(GameObject) };
        foreach (FieldInfo field in fields)
        {
            // Fields already set by Wire or by the panel pass are skipped.
            if (field.GetValue(owner) != null)
            {
                continue;
            }
            Transform parent = parentOf.TryGetValue(field.Name, out string panel) ? Find(canvas, panel) : canvas;
            if (field.FieldType == typeof(Sprite))
            {
                // Any empty Sprite field gets a new Sprite named after it, whether or not the
                // layout mentions it.
                field.SetValue(owner, new Sprite(field.Name));
            }
            else if (field.FieldType == typeof(Image[]))
            {
                // For example, star*3 gives star1, star2 and star3 under canvasEndGame; these are
                // the names that the hidden list switches off.
                field.SetValue(owner, Enumerable.Range(1, counts[field.Name]).Select(i => Make(field.Name + i, parent).AddComponent<Image>()).ToArray());
            }
            else if (uiTypes.Contains(field.FieldType) && parentOf.ContainsKey(field.Name))
            {
                GameObject go = Make(field.Name, parent);
                if (field.FieldType == typeof(Button))
                {
                    // A button also gets an Image, as a button object carries one.
                    go.AddComponent<Image>();
                }
                field.SetValue(owner, field.FieldType == typeof(GameObject) ? go : (object)go.AddComponent(field.FieldType));
            }
        }
        foreach (string name in hidden.Split(' '))
        {
            // Each hidden name is looked up from the canvas down, and the first object found with
            // that name is switched off.
            Find(canvas, name).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A depth-first search that checks the root itself and then its children in order. It returns
    /// the first match, or null when there is none.
    /// </summary>
    private static Transform Find(Transform root, string name)
    {
        if (root.name == name)
        {
            return root;
        }
        foreach (Transform child in root)
        {
            Transform found = Find(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
