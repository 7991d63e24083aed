/*
 * Keeps translations current at startup. Start persists the object, drops a stored translation
 * older than defaultVersion, initializes Trl, and then waits on LoadLanguageVersions. That
 * coroutine downloads the language list, hands any config section after the marker to AdManager
 * and GameConfig, and fills the static versions array. If the server version for the current
 * language is newer than the stored one, it runs LoadFromServer, which saves the new text and
 * version in PlayerPrefs and refreshes Trl. PlayerPrefs keys join "LanVersion" or "loc" with a
 * language id.
 */
using System;
using System.Collections;
using System.Text;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TranslateUpdater : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Floor for stored version numbers: any saved version below it is treated as stale and is
	/// deleted or ignored.
	/// </summary>
	private int defaultVersion;

	public string serverUrl;

	[NonSerialized]
	public static bool changed;

	[NonSerialized]
	public static LanguageVersionData[] versions;

	[NonSerialized]
	private static string current = string.Empty;

	public TranslateUpdater()
	{
		defaultVersion = 1103;
		serverUrl = "http://games.example/ZombieDefense";
	}

	public virtual IEnumerator Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		// Clearing happens before Trl.Init, so Init sees PlayerPrefs without the stale keys.
		ClearOldVersion();
		Trl.Init();
		yield return StartCoroutine(LoadLanguageVersions());
	}

	public virtual void ClearOldVersion()
	{
		if (!PlayerPrefs.HasKey("Language"))
		{
			return;
		}
		string language = PlayerPrefs.GetString("Language");
		string key = RuntimeServices.op_Addition("LanVersion", language);
		if (PlayerPrefs.HasKey(key))
		{
			int savedVersion = PlayerPrefs.GetInt(key);
			// Example: a stored 1100 against defaultVersion 1103 deletes both the version key and
			// the matching "loc" text key, while 1103 or more keeps them.
			if (savedVersion < defaultVersion)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition("DeletedKey: ", key));
				PlayerPrefs.DeleteKey(key);
				key = RuntimeServices.op_Addition("loc", language);
				if (PlayerPrefs.HasKey(key))
				{
					PlayerPrefs.DeleteKey(key);
				}
				PlayerPrefs.Save();
			}
		}
	}

	public virtual IEnumerator LoadLanguageVersions()
	{
		UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Download languages from: ", serverUrl), "/languagesV2.txt"));
		WWW www = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol(RuntimeServices.op_Addition(serverUrl, "/languagesV2.txt")));
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			UnityEngine.Debug.Log(RuntimeServices.op_Addition("Download languages error: ", www.error));
			yield break;
		}
		UnityEngine.Debug.Log(RuntimeServices.op_Addition("Download languages succeded: ", www.text));
		string languageListText = www.text;
		// Text after the six-character marker is config data, and text before it is the language
		// list.
		int configPos = languageListText.IndexOf("@@@@V2");
		if (configPos >= 0)
		{
			string vipInfoText = languageListText.Substring(configPos + 6);
			languageListText = languageListText.Substring(0, configPos);
			AdManager.LoadedConfigFromNet(vipInfoText);
			GameConfig.LoadedConfigFromNet(vipInfoText);
		}
		// Entries read "id,label,version;" (the empty piece after a last ';' is skipped). Each needs
		// three comma fields and a whole-number version, otherwise the coroutine throws and stops.
		string[] languageList = languageListText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		versions = new LanguageVersionData[languageList.Length];
		for (int i = 0; i < languageList.Length; i++)
		{
			versions[i] = new LanguageVersionData();
			string[] fields = languageList[i].Split(new char[] { ',' });
			versions[i].id = fields[0];
			versions[i].label = fields[1];
			versions[i].version = int.Parse(fields[2]);
			// ASCII encoding with an empty replacement strips every non-ASCII character from the
			// id, so a stray byte-order mark or accented letter cannot spoil the Trl.ID()
			// comparison below.
			Encoding encoding = Encoding.GetEncoding("us-ascii", new EncoderReplacementFallback(string.Empty), new DecoderExceptionFallback());
			versions[i].id = encoding.GetString(encoding.GetBytes(versions[i].id));
		}
		int currentVersion = defaultVersion;
		string key = RuntimeServices.op_Addition("LanVersion", Trl.ID());
		if (PlayerPrefs.HasKey(key))
		{
			currentVersion = PlayerPrefs.GetInt(key);
		}
		UnityEngine.Debug.Log(RuntimeServices.op_Addition("CurrentVersion: ", currentVersion));
		// Server versions are compared with the larger of the stored version and defaultVersion.
		// For example, a stored 1100 is raised to 1103, so server version 1103 triggers no
		// download but 1104 does.
		if (currentVersion < defaultVersion)
		{
			currentVersion = defaultVersion;
		}
		for (int j = 0; j < languageList.Length; j++)
		{
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[", versions[j].id), "] == ["), Trl.ID()), "]    "), versions[j].version), " > "), currentVersion), "  def: "), defaultVersion));
			// Only the first matching entry for the current language is used, and the coroutine
			// ends after its download.
			if (!(versions[j].id != Trl.ID()) && versions[j].version > currentVersion)
			{
				UnityEngine.Debug.Log("Call LoadFromServer");
				yield return StartCoroutine(LoadFromServer(versions[j].id, versions[j].version));
				yield break;
			}
		}
	}

	public virtual IEnumerator LoadFromServer(string lan, int serverVersion)
	{
		string url = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(serverUrl, "/loc"), lan), ".txt");
		UnityEngine.Debug.Log(RuntimeServices.op_Addition("Download new version from: ", url));
		WWW www = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol(url));
		yield return www;
		// On an error nothing is saved, so the stored version stays unchanged and the next start
		// compares and downloads again.
		if (string.IsNullOrEmpty(www.error))
		{
			PlayerPrefs.SetString(RuntimeServices.op_Addition("loc", lan), www.text);
			// The version is written together with the text so that ClearOldVersion and the next
			// comparison see a matching pair for this id.
			PlayerPrefs.SetInt(RuntimeServices.op_Addition("LanVersion", lan), serverVersion);
			PlayerPrefs.Save();
			Trl.Refresh();
		}
	}

	public virtual void Main()
	{
	}
}
