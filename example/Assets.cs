/*
 * Deserializes six JSON files from a data folder beside the running program into static fields,
 * one file per field, so the rest of the game reads its rules, characters, enemies, weapons,
 * skeletons and level layouts from here. Load has to run once before any of these fields is read.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Spine.Unity;

/// <summary>
/// The game's data assets, read from the JSON files in data/ as the engine would load them.
/// </summary>
public static class Assets
{
    /// <summary>
    /// Bullet and bomb settings, with separate bomb entries for the player's grenades and the
    /// enemies'.
    /// </summary>
    public class Weapons
    {
        public BulletAkData bulletAk;
        public Bullet3PowData bullet3Pow;
        public BulletLazeData bulletLaze;
        public BulletRocketData bulletRocket;
        public BoomData boom;
        public BoomData boomEnemy;
    }

    public class EnemyPlace
    {
        public string kind;
        public float x;
        public float y;
    }

    public class Level
    {
        public List<EnemyPlace> enemies;
        public string boss;
    }

    public static ConditionData[] conditions;
    public static PlayerData[] players;
    public static Dictionary<string, EnemyData> enemies;
    public static Weapons weapons;
    public static Dictionary<string, SkeletonDataAsset> skeletons;
    public static Level[] levels;

    /// <summary>
    /// Scene registration counts Assets.levels, so Load must come before it.
    /// </summary>
    public static void Load()
    {
        conditions = Read<ConditionData[]>("conditions");
        players = Read<PlayerData[]>("players");
        enemies = Read<Dictionary<string, EnemyData>>("enemies");
        weapons = Read<Weapons>("weapons");
        skeletons = Read<Dictionary<string, SkeletonDataAsset>>("skeletons");
        levels = Read<Level[]>("levels");
    }

    private static T Read<T>(string file)
    {
        string path = Path.Combine(System.AppContext.BaseDirectory, "data", file + ".json");
        // IncludeFields is needed because these classes use public fields; System.Text.Json
        // ignores fields by default and would leave them at their defaults.
        return JsonSerializer.Deserialize<T>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
    }
}
