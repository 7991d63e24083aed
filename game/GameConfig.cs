/*
 * Keeps game settings as a static list of string key/value pairs, shared by every caller.
 * LoadedConfigFromNet replaces the list and sets the loaded flag that IsLoaded reports. Lookups
 * scan the list in order and match keys by ordinal comparison, ignoring case. Single lookups
 * return the first match, and GetConfigValues collects all of them. The int, bool and float
 * getters build on the string lookup and give 0 when a value is missing, empty or cannot be
 * parsed, logging an error only when it cannot be parsed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public partial class GameConfig : MonoBehaviour
{
    [NonSerialized] protected static bool loaded = false;
    [NonSerialized] protected static List<KeyValuePair<string, string>> configValues;
    [NonSerialized] public static string serverUrl = "http://games.studio.example/ZombieDefense";

    /// <summary>
    /// Matches keys ignoring case, the same way the value lookups do. False before any config is
    /// loaded.
    /// </summary>
    public static bool HaveConfigValue(string key)
    {
        for (var i = 0; configValues != null && i < configValues.Count; i++)
        {
            if (string.Equals(key, configValues[i].Key, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    public static String GetConfigValue(String key)
    {
        return GetConfigValue(configValues, key);
    }

    /// <summary>
    /// Uses the current culture. For example "2.0" fails to parse, so it logs an error and returns
    /// 0.
    /// </summary>
    public static int GetConfigValueAsInt(String key)
    {
        string value = GetConfigValue(key);

        if (string.IsNullOrEmpty(value))
        {
            return 0;
        }

        int intValue = 0;
        if (int.TryParse(value, out intValue) == true)
        {
            return intValue;
        }

        Debug.LogError("GetConfigValueAsInt(" + key + ") - value is not int: " + value);
        return 0;
    }

    /// <summary>
    /// "1" or "-3" give true, and "0" or a missing key give false. "true" is not an int, so it logs
    /// an error and gives false.
    /// </summary>
    public static bool GetConfigValueAsBool(String key)
    {
        return GetConfigValueAsInt(key) != 0;
    }

    public static float GetConfigValueAsFloat(String key)
    {
        string value = GetConfigValue(key);

        if (string.IsNullOrEmpty(value))
        {
            return 0f;
        }

        float floatValue = 0f;
        // The invariant culture makes "1.5" parse the same way whatever the device's locale is.
        if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out floatValue) == true)
        {
            return floatValue;
        }

        Debug.LogError("GetConfigValueAsFloat(" + key + ") - value is not float: " + value);
        return 0f;
    }

    public static string[] GetConfigValues(string key)
    {
        return GetConfigValues(configValues, key);
    }

    /// <summary>
    /// Returns null when no list is loaded and an empty string when the key is absent. The public
    /// typed getters treat both as 0.
    /// </summary>
    protected static string GetConfigValue(List<KeyValuePair<string, string>> values, string key)
    {
        if (values == null)
        {
            return null;
        }

        for (var i = 0; i < values.Count; i++)
        {
            if (string.Equals(key, values[i].Key, StringComparison.OrdinalIgnoreCase))
            {
                return values[i].Value;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Collects every value for a repeated key, in list order. Gives an empty array when there is
    /// none, or no config is loaded.
    /// </summary>
    protected static string[] GetConfigValues(List<KeyValuePair<string, string>> values, string key)
    {
        var results = new List<string>();
        for (var i = 0; values != null && i < values.Count; i++)
        {
            if (string.Equals(key, values[i].Key, StringComparison.OrdinalIgnoreCase))
            {
                results.Add(values[i].Value);
            }
        }

        return results.ToArray();
    }

    /// <summary>
    /// Returns the first position of c, or -1. A null _str throws when its Length is read.
    /// </summary>
    protected static int IndexOf(string _str, char c)
    {
        for (int i = 0; i < _str.Length; i++)
        {
            if (_str[i] == c)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Each call throws away the previous list instead of merging into it.
    /// </summary>
    public static void LoadedConfigFromNet(string vals)
    {
        configValues = ReadConfigValues(vals);
        // This is set after the list is assigned and is never cleared.
        loaded = true;
    }

    public static bool IsLoaded()
    {
        return loaded;
    }

}
