/*
 * The player's saved data: settings, profile, weapons and per-level progress, kept in memory and
 * written as one binary file in persistentDataPath by SaveBinaryPrefs. The defaults are those of the
 * obsolete PlayerDataManager. UpdateUI and UpdateData are raised by the screens and settings after
 * a change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MessagePack;
using MessagePack.Resolvers;
using UnityEngine;

public static class PlayerBinaryDataManager
{
    public class Player
    {
        public string PlayerID = string.Empty;
        public string PlayerName = string.Empty;
        public string UserName = string.Empty;
        public string PlayerPass = string.Empty;
        public bool AutoLogin;
        public int XP;
        public int Arena;
        public int LastSoundtrack = -1;
        /// <summary>
        /// Nine digits, three per channel: "255128000".
        /// </summary>
        public string GlovesColor = "255255255";
    }

    public class Settings
    {
        public bool AutoFire = true;
        public bool Tutorial = true;
        public bool Haloween;
    }

    public class Weapons
    {
        public string LightWeapon = IAPid.defaultLightWeapon.ToString();
        public string HeavyWeapon = IAPid.defaultHeavyWeapon.ToString();
        public int Grenades = 3;
        public int Medkits = 3;
        public Dictionary<string, int> Sights = new Dictionary<string, int>();
        public Dictionary<string, bool> Silencers = new Dictionary<string, bool>();
        public Dictionary<string, bool> Lasers = new Dictionary<string, bool>();
        public Dictionary<string, bool> GrenadeLaunchers = new Dictionary<string, bool>();

        /// <summary>
        /// -999 when no sight was ever chosen for the weapon.
        /// </summary>
        public int GetSight(string SKU) { return Get(Sights, SKU, -999); }
        public void SetSight(string SKU, int sight) { Sights[SKU] = sight; }
        public bool GetSilencer(string SKU) { return Get(Silencers, SKU, false); }
        public void SetSilencer(string SKU, bool on) { Silencers[SKU] = on; }
        public bool GetLaser(string SKU) { return Get(Lasers, SKU, false); }
        public void SetLaser(string SKU, bool on) { Lasers[SKU] = on; }
        public bool GetGrenadeLaucher(string SKU) { return Get(GrenadeLaunchers, SKU, false); }
        public void SetGrenadeLaucher(string SKU, bool on) { GrenadeLaunchers[SKU] = on; }

        static T Get<T>(Dictionary<string, T> values, string SKU, T def)
        {
            T value;
            return values.TryGetValue(SKU, out value) ? value : def;
        }
    }

    public class SaveData
    {
        public Player Player = new Player();
        public Settings Settings = new Settings();
        public Weapons Weapons = new Weapons();
        public Dictionary<string, LevelData> Levels = new Dictionary<string, LevelData>();
        /// <summary>
        /// Coin balance and goods bought for coins, kept by the shop.
        /// </summary>
        public long Coins;
        public List<string> Goods = new List<string>();
    }

    public static Action UpdateUI = delegate { };
    public static Action UpdateData = delegate { };

    private static readonly MessagePackSerializerOptions Options = ContractlessStandardResolver.Options;
    private static SaveData data;

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "PlayerData.bin"); }
    }

    public static SaveData Data
    {
        get
        {
            if (data == null)
                data = File.Exists(FilePath)
                    ? MessagePackSerializer.Deserialize<SaveData>(File.ReadAllBytes(FilePath), Options)
                    : new SaveData();
            return data;
        }
    }

    public static Player PlayerData { get { return Data.Player; } }
    public static Settings SettingsData { get { return Data.Settings; } }
    public static Weapons WeaponsData { get { return Data.Weapons; } }

    /// <summary>
    /// Never null: a level never played starts from its beginning (checkpoint -1).
    /// </summary>
    public static LevelData GetLevelData(string levelID)
    {
        LevelData level;
        if (!Data.Levels.TryGetValue(levelID, out level))
            Data.Levels[levelID] = level = new LevelData();
        if (level.Checkpoints.Count == 0)
            level.Checkpoints.Add(new LevelData.Checkpoint());
        return level;
    }

    /// <summary>
    /// Stores and saves a level's progress, so a checkpoint outlasts the session.
    /// </summary>
    public static void SetLevelData(string levelID, LevelData level)
    {
        Data.Levels[levelID] = level;
        SaveBinaryPrefs();
    }

    public static void SaveBinaryPrefs()
    {
        File.WriteAllBytes(FilePath, MessagePackSerializer.Serialize(Data, Options));
    }
}
