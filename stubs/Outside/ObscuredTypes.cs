// Replacement of the anti-cheat library's obscured types (CodeStage.AntiCheat.ObscuredTypes):
// values that convert to and from float/bool, and typed prefs stored plainly through PlayerPrefs,
// with no obfuscation.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// ObscuredFloat and ObscuredBool carry the raw field through their conversions, and
    /// ObscuredPrefs hands each key unchanged to PlayerPrefs, unlike the real library, which keeps
    /// values encrypted in memory and encrypts keys and values in storage.
    /// </summary>
    public struct ObscuredFloat
    {
        float m_Value;

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { m_Value = value }; }
        public static implicit operator float(ObscuredFloat value) { return value.m_Value; }
    }

    public struct ObscuredBool
    {
        bool m_Value;

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { m_Value = value }; }
        public static implicit operator bool(ObscuredBool value) { return value.m_Value; }
    }

    public static class ObscuredPrefs
    {
        public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) != 0 : defaultValue; }
        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }

        public static long GetLong(string key, long defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? long.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
