// Stand-in for CodeStage.AntiCheat.ObscuredTypes: obscured int/bool and ObscuredPrefs, written from the calls in src/.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // The value is kept XORed with a random key of its own, never plainly; default is 0.
    public struct ObscuredInt
    {
        /// <summary>
        /// Unlike the Anti-Cheat Toolkit, nothing here reports a value changed in memory to a
        /// cheating detector.
        /// </summary>
        readonly int key, hidden;
        ObscuredInt(int value) { key = System.Random.Shared.Next(); hidden = value ^ key; }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.hidden ^ o.key;
        public static ObscuredInt operator ++(ObscuredInt o) => (int)o + 1;
        public static ObscuredInt operator --(ObscuredInt o) => (int)o - 1;
        public override bool Equals(object obj) => obj is ObscuredInt o ? (int)o == (int)this : obj is int i && i == (int)this;
        public override int GetHashCode() => ((int)this).GetHashCode();
        public override string ToString() => ((int)this).ToString();
    }

    // Same for a bool; default is false.
    public struct ObscuredBool
    {
        readonly int key, hidden;
        ObscuredBool(bool value) { key = System.Random.Shared.Next(); hidden = (value ? 1 : 0) ^ key; }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool o) => (o.hidden ^ o.key) != 0;
        public override bool Equals(object obj) => obj is ObscuredBool o ? (bool)o == (bool)this : obj is bool b && b == (bool)this;
        public override int GetHashCode() => ((bool)this).GetHashCode();
        public override string ToString() => ((bool)this).ToString();
    }

    // Keeps ints and bools in PlayerPrefs as text that does not show the number: Base64 of the value XORed with a key hash.
    public static class ObscuredPrefs
    {
        /// <summary>
        /// The value is stored in this stub's own format, not the Anti-Cheat Toolkit's.
        /// </summary>
        public static void SetInt(string key, int value) => PlayerPrefs.SetString(key, Convert.ToBase64String(BitConverter.GetBytes(value ^ Hash(key))));
        public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static bool GetBool(string key, bool defaultValue = false) => GetInt(key, defaultValue ? 1 : 0) != 0;

        public static int GetInt(string key, int defaultValue = 0)
        {
            try
            {
                var b = Convert.FromBase64String(PlayerPrefs.GetString(key, ""));
                return b.Length == 4 ? BitConverter.ToInt32(b, 0) ^ Hash(key) : defaultValue;
            }
            catch (FormatException) { return defaultValue; }
        }

        static int Hash(string key) // FNV-1a: the same in every run
        {
            uint h = 2166136261;
            foreach (char c in key) h = (h ^ c) * 16777619;
            return (int)h;
        }
    }
}
