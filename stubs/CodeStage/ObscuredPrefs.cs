// Stand-in for CodeStage's Anti-Cheat Toolkit (outside code, not had here; not its code): ObscuredPrefs
// keeps values in PlayerPrefs, each obscured with the crypto key; the Obscured* value types' SetNewCryptoKey
// keeps nothing. Only the members the game calls.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public enum DeviceLockLevel { None = 0, Soft = 1, Strict = 2 }

        static string cryptoKey = "e806f6";
        public static bool preservePlayerPrefs;
        public static DeviceLockLevel lockToDevice = DeviceLockLevel.None;
        static string deviceId = "";

        /// <summary>Reads the device id now, so that a locked save is tied to this device.</summary>
        public static void ForceLockToDeviceInit() { deviceId = lockToDevice == DeviceLockLevel.None ? "" : SystemInfo.deviceUniqueIdentifier; }
        public static void SetNewCryptoKey(string newKey) { cryptoKey = newKey; }

        static string Obscure(string type, string value)
        {
            byte[] b = Encoding.UTF8.GetBytes(type + ":" + deviceId + ":" + value);
            byte[] k = Encoding.UTF8.GetBytes(cryptoKey);
            for (int i = 0; i < b.Length; i++) b[i] ^= k[i % k.Length];
            return Convert.ToBase64String(b);
        }
        static string Reveal(string type, string key)
        {
            string stored = PlayerPrefs.GetString(key, null);
            if (stored == null) return null;
            byte[] b;
            try { b = Convert.FromBase64String(stored); } catch (FormatException) { return null; }
            byte[] k = Encoding.UTF8.GetBytes(cryptoKey);
            for (int i = 0; i < b.Length; i++) b[i] ^= k[i % k.Length];
            string s = Encoding.UTF8.GetString(b);
            string prefix = type + ":" + deviceId + ":";
            return s.StartsWith(prefix, StringComparison.Ordinal) ? s.Substring(prefix.Length) : null;
        }

        /// <summary>
        /// Keys are stored under the name as given, unlike the toolkit, which stores each value
        /// under an encrypted key name; HasKey and DeleteKey here act on that plain name.
        /// </summary>
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
        public static void Save() { PlayerPrefs.Save(); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetString(key, Obscure("i", value.ToString(CultureInfo.InvariantCulture))); }
        public static int GetInt(string key, int defaultValue)
        {
            return int.TryParse(Reveal("i", key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, Obscure("s", value)); }
        public static string GetString(string key, string defaultValue) { return Reveal("s", key) ?? defaultValue; }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetString(key, Obscure("f", value.ToString("R", CultureInfo.InvariantCulture))); }
        public static float GetFloat(string key, float defaultValue)
        {
            return float.TryParse(Reveal("f", key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }
    }

    /// <summary>
    /// Each SetNewCryptoKey below drops its key, unlike the toolkit, where it sets the key that new
    /// obscured values of that type are encrypted with.
    /// </summary>
    public struct ObscuredBool { public static void SetNewCryptoKey(byte k) { } }
    public struct ObscuredByte { public static void SetNewCryptoKey(byte k) { } }
    public struct ObscuredChar { public static void SetNewCryptoKey(char k) { } }
    public struct ObscuredDecimal { public static void SetNewCryptoKey(long k) { } }
    public struct ObscuredDouble { public static void SetNewCryptoKey(long k) { } }
    public struct ObscuredFloat { public static void SetNewCryptoKey(int k) { } }
    public struct ObscuredInt { public static void SetNewCryptoKey(int k) { } }
    public struct ObscuredLong { public static void SetNewCryptoKey(long k) { } }
    public struct ObscuredQuaternion { public static void SetNewCryptoKey(int k) { } }
    public struct ObscuredSByte { public static void SetNewCryptoKey(sbyte k) { } }
    public struct ObscuredShort { public static void SetNewCryptoKey(short k) { } }
    public struct ObscuredString { public static void SetNewCryptoKey(string k) { } }
    public struct ObscuredUInt { public static void SetNewCryptoKey(uint k) { } }
    public struct ObscuredULong { public static void SetNewCryptoKey(ulong k) { } }
    public struct ObscuredUShort { public static void SetNewCryptoKey(ushort k) { } }
    public struct ObscuredVector2 { public static void SetNewCryptoKey(int k) { } }
    public struct ObscuredVector3 { public static void SetNewCryptoKey(int k) { } }
}
