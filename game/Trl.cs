using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in the current language. A text is one "key=text" line ("\n" stands for a line
/// break), from the downloaded text (PlayerPrefs "loc" + id, stored by TranslateUpdater). A key with no
/// text answers itself.
/// </summary>
public static class Trl
{
	static string language = "EN";
	static Dictionary<string, string> texts;

	/// <summary>Takes the language from PlayerPrefs "Language" (ForceLanguage writes it) and reads its texts.</summary>
	public static void Init()
	{
		language = PlayerPrefs.HasKey("Language") ? PlayerPrefs.GetString("Language") : "EN";
		Refresh();
	}

	/// <summary>Reads the texts again, after a newer text was stored.</summary>
	public static void Refresh()
	{
		texts = new Dictionary<string, string>();
		string source = PlayerPrefs.GetString("loc" + language);
		foreach (string line in source.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
			{
				texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
	}

	static Dictionary<string, string> Texts
	{
		get
		{
			if (texts == null)
			{
				Init();
			}
			return texts;
		}
	}

	public static string Get(string key)
	{
		return Texts.TryGetValue(key, out string text) ? text : key;
	}

	public static bool Has(string key)
	{
		return Texts.ContainsKey(key);
	}

	public static string ID()
	{
		return language;
	}

	public static string GetLanguage()
	{
		return language;
	}
}
