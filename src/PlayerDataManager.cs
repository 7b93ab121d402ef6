/*
 * Read-only accessors, marked obsolete, for settings and progress kept in Unity prefs. Each getter
 * writes its default into storage when the key is missing, so the first read also creates the key.
 * Quality, volume, sensitivity and the toggles go through plain PlayerPrefs in the Unsafe helpers.
 * Name, XP, arena, weapons and per-SKU upgrades go through ObscuredPrefs. Bools are stored as
 * ints, and only 1 reads back as true.
 */
using System;

using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


[Obsolete("Use PlayerBinaryDataManager")]
public static class PlayerDataManager
{
    private const string d = "PlayerDataManager ";

    public static int QualityLevel
    {
        get { return GetIntUnsafe("QualityLevel",-1); }
    }

    public static bool AA
    {
        get { return GetBoolUnsafe("AA", false); }
    }

    public static float MusicLevel
    {
        get { return GetFloatUnsafe("MusicVolume", -15f); }
    }

    public static float SoundLevel
    {
        get {return GetFloatUnsafe("SoundLevel", -3f); }
    }

    public static float SensitivityLevel
    {
        get { return GetFloatUnsafe("SensitivityLevel", 0.5f); }
    }

    public static bool AutoFire
    {
        get { return GetBoolUnsafe("AutoFire", true); }
    }

    public static bool Radar
    {
        get { return GetBoolUnsafe("Radar", true); }
    }

    public static bool Tutorial
    {
        get { return GetBoolUnsafe("Tutorial", true);}
    }

    public static string PlayerName
    {
        get { return GetString("PlayerName", string.Empty); }
    }

    public static int XP
    {
        get { return GetInt("XP", 0); }
    }

    public static int Arena
    {
        get { return GetInt("Arena", 0); }
    }

    public static int LastSountrack
    {
        get { return GetInt("LastSountrack", -1); }    
    }

    public static string LightWeapon
    {
        // nameof makes the key the property's own name, "LightWeapon", and the default is the
        // default weapon's enum name.
        get { return GetString(nameof(LightWeapon), IAPid.defaultLightWeapon.ToString()); }
    }

    public static string HeavyWeapon
    {
        get { return GetString(nameof(HeavyWeapon), IAPid.defaultHeavyWeapon.ToString()); }
    }

    public static int GetScope(string SKU)
    {
        // Per-SKU keys join the SKU and a fixed suffix or prefix, so SKU "x" reads "x_sight". When
        // no scope is saved, -999 is both stored and returned.
        return GetInt(SKU+"_sight", -999);
    }

    public static bool GetSilencer(string SKU)
    {
        return GetBool(SKU + "_silencer", false);
    }

    public static bool GetLaser(string SKU)
    {
        return GetBool(SKU+"_laser", false);
    }

    public static bool GetGrenadeLaucher(string SKU)
    {
        return GetBool(SKU + "_grenade", false);
    }

    public static bool GetOfflinePurchase(string SKU)
    {
        return GetBool("Offline_purchase_" + SKU, false);
    }

    public static int GetInt(string key, int def)
    {
        if (!ObscuredPrefs.HasKey(key))
        {                
            ObscuredPrefs.SetInt(key, def);
        }
        // Writing the default before reading means the stored value, not def, is always returned,
        // even on the first call.
        return ObscuredPrefs.GetInt(key);
    }

    public static int GetIntUnsafe(string key, int def)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, def);
        }
        return PlayerPrefs.GetInt(key);
    }

    public static float GetFloatUnsafe(string key, float def)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetFloat(key, def);
        }
        return PlayerPrefs.GetFloat(key);
    }

    public static bool GetBool(string key, bool def)
    {
        if (!ObscuredPrefs.HasKey(key))
        {
            ObscuredPrefs.SetInt(key, BoolToInt(def));
        }
        // Any stored int other than 1, such as 2, reads as false.
        return ObscuredPrefs.GetInt(key) == 1;
    }

    public static bool GetBoolUnsafe(string key, bool def)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.SetInt(key, BoolToInt(def)); 
        }
        return PlayerPrefs.GetInt(key) == 1;
    }

    public static string GetString(string key, string def)
    {
        if(!ObscuredPrefs.HasKey(key))
        {
            ObscuredPrefs.SetString(key, def);
        }
        return ObscuredPrefs.GetString(key);
    }

    /// <summary>
    /// After this wipe, the ObscuredPrefs getters recreate their keys from the defaults on their
    /// next read.
    /// </summary>
    public static void Exterminatus()
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog(d,"Delete all prefs");
        ObscuredPrefs.DeleteAll();
    }

    public static int BoolToInt(bool input)
    {
        if (input)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
