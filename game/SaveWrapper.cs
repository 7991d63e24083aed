using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game's protected save: every value goes through ObscuredPrefs. AntiCheat.Initialize runs
/// before the first value is read or written, since menu scripts can get here before TeamManager.
/// </summary>
public static class SaveWrapper
{
	static void Ready()
	{
		AntiCheat.Initialize();
	}

	public static bool HasKey(string key)
	{
		Ready();
		return ObscuredPrefs.HasKey(key);
	}

	/// <summary>0 when the key is missing.</summary>
	public static int GetInt(string key)
	{
		Ready();
		return ObscuredPrefs.GetInt(key, 0);
	}

	public static void SetInt(string key, int value)
	{
		Ready();
		ObscuredPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key)
	{
		Ready();
		return ObscuredPrefs.GetFloat(key, 0f);
	}

	public static void SetFloat(string key, float value)
	{
		Ready();
		ObscuredPrefs.SetFloat(key, value);
	}

	/// <summary>Empty when the key is missing.</summary>
	public static string GetString(string key)
	{
		Ready();
		return ObscuredPrefs.GetString(key, string.Empty);
	}

	public static void SetString(string key, string value)
	{
		Ready();
		ObscuredPrefs.SetString(key, value);
	}

	public static void DeleteKey(string key)
	{
		Ready();
		ObscuredPrefs.DeleteKey(key);
	}

	public static void Save()
	{
		Ready();
		ObscuredPrefs.Save();
	}
}
