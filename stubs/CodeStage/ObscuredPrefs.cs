// Stand-in for CodeStage's Anti-Cheat Toolkit (outside code, not had here; not its code): ObscuredPrefs
// keeps values in PlayerPrefs, each obscured with the crypto key, and the Obscured* value types take
// their crypto keys. Only the members the game calls.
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

        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
        public static void Save() { PlayerPrefs.Save(); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetString(key, Obscure("i", value.ToString(CultureInfo.InvariantCulture))); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return int.TryParse(Reveal("i", key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }
        public static void SetFloat(string key, float value) { PlayerPrefs.SetString(key, Obscure("f", value.ToString("R", CultureInfo.InvariantCulture))); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return float.TryParse(Reveal("f", key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        }
    }

    public struct ObscuredBool { internal static byte key; public static void SetNewCryptoKey(byte k) { key = k; } }
    public struct ObscuredByte { internal static byte key; public static void SetNewCryptoKey(byte k) { key = k; } }
    public struct ObscuredChar { internal static char key; public static void SetNewCryptoKey(char k) { key = k; } }
    public struct ObscuredDecimal { internal static long key; public static void SetNewCryptoKey(long k) { key = k; } }
    public struct ObscuredDouble { internal static long key; public static void SetNewCryptoKey(long k) { key = k; } }
    public struct ObscuredFloat { internal static int key; public static void SetNewCryptoKey(int k) { key = k; } }
    public struct ObscuredInt { internal static int key; public static void SetNewCryptoKey(int k) { key = k; } }
    public struct ObscuredLong { internal static long key; public static void SetNewCryptoKey(long k) { key = k; } }
    public struct ObscuredQuaternion { internal static int key; public static void SetNewCryptoKey(int k) { key = k; } }
    public struct ObscuredSByte { internal static sbyte key; public static void SetNewCryptoKey(sbyte k) { key = k; } }
    public struct ObscuredShort { internal static short key; public static void SetNewCryptoKey(short k) { key = k; } }
    public struct ObscuredString { internal static string key; public static void SetNewCryptoKey(string k) { key = k; } }
    public struct ObscuredUInt { internal static uint key; public static void SetNewCryptoKey(uint k) { key = k; } }
    public struct ObscuredULong { internal static ulong key; public static void SetNewCryptoKey(ulong k) { key = k; } }
    public struct ObscuredUShort { internal static ushort key; public static void SetNewCryptoKey(ushort k) { key = k; } }
    public struct ObscuredVector2 { internal static int key; public static void SetNewCryptoKey(int k) { key = k; } }
    public struct ObscuredVector3 { internal static int key; public static void SetNewCryptoKey(int k) { key = k; } }
}
