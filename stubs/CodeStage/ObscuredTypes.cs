// Stand-in for CodeStage Anti-Cheat Toolkit (ObscuredTypes): plain values, no obfuscation.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : System.IEquatable<ObscuredInt>
    {
        readonly int value;

        ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        /// <summary>
        /// Reading back never checks for cheating here, unlike the toolkit's ObscuredInt, which
        /// compares its decoy copy on each read and can alert a cheating detector.
        /// </summary>
        public static implicit operator int(ObscuredInt value)
        {
            return value.value;
        }

        public bool Equals(ObscuredInt other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    // The same store as PlayerPrefs, unencrypted.
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }
    }
}
