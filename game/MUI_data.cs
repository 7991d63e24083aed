using UnityEngine;

/// <summary>Which MUI setting holds what (see MUI_data).</summary>
public enum MUI_param
{
	Sound = 2,
	MasterSoundLevel = 2
}

/// <summary>
/// The MUI settings: each index has an on/off switch and a 0..1 level, kept in PlayerPrefs. Index 1 is
/// effects sound, 2 voices and UI sounds, 4 the click sound on a spot tap, 6 asking for
/// confirmation, 8 edge scrolling and its speed.
/// </summary>
public static class MUI_data
{
	const int count = 10;
	static bool[] on = Defaults();
	static float[] level = DefaultLevels();

	static bool[] Defaults()
	{
		bool[] b = new bool[count];
		for (int i = 0; i < count; i++) b[i] = true;
		return b;
	}

	static float[] DefaultLevels()
	{
		float[] f = new float[count];
		for (int i = 0; i < count; i++) f[i] = 1f;
		return f;
	}

	public static bool CanLoad()
	{
		return PlayerPrefs.HasKey("MUI_data");
	}

	public static void Load()
	{
		for (int i = 0; i < count; i++)
		{
			on[i] = PlayerPrefs.GetInt("MUI_on" + i, 1) != 0;
			level[i] = PlayerPrefs.GetFloat("MUI_level" + i, 1f);
		}
	}

	/// <summary>The defaults: everything on, at full level.</summary>
	public static void Init()
	{
		on = Defaults();
		level = DefaultLevels();
	}

	public static bool Get(int index)
	{
		return on[index];
	}

	public static float GetFloat(int index)
	{
		return level[index];
	}

	public static void SetFloat(int index, float value)
	{
		level[index] = value;
	}

	public static void Save()
	{
		for (int i = 0; i < count; i++)
		{
			PlayerPrefs.SetInt("MUI_on" + i, on[i] ? 1 : 0);
			PlayerPrefs.SetFloat("MUI_level" + i, level[i]);
		}
		PlayerPrefs.SetInt("MUI_data", 1);
		PlayerPrefs.Save();
	}
}
