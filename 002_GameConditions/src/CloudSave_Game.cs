using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class CloudSave_Game : CloudSave_GameInterface
{
	[NonSerialized]
	public static string gameID = "ZombieDefense";

	[NonSerialized]
	public static string gameVersion = "1.0.0.0";

	public static bool IsCloudEnabled()
	{
		return true;
	}

	public override string GetTextsLanguageID()
	{
		return Trl.GetLanguage();
	}

	public override string TranslateText(string trl)
	{
		return Trl.Get(trl);
	}

	public override string GetGameID()
	{
		return gameID;
	}

	public override string GetGameVersion()
	{
		return gameVersion;
	}

	public override void BackToMainMenuScene()
	{
		// Without a saved Language key the language selection scene is loaded instead.
		if (PlayerPrefs.HasKey("Language"))
		{
			SceneManager.LoadScene("mainmenu");
		}
		else
		{
			SceneManager.LoadScene("languageSelect");
		}
	}

	public override string GetSaveName()
	{
		return "gameplay";
	}

	public override GameObject GetCloudStatusLineObject()
	{
		GameObject gameObject = GameObject.Find("Main Camera");
		// Returns null when either the camera or the status text child is missing.
		return (!gameObject) ? null : (gameObject.transform.Find("Screen_Main/Cloud_Status_Text") ? gameObject.transform.Find("Screen_Main/Cloud_Status_Text").gameObject : null);
	}

	public override bool ShowCloudSavesConflictMessageBox()
	{
		// The dialog is shown only in the main menu; false tells the caller nothing was shown.
		if (string.Equals(SceneManager.GetActiveScene().name, "mainmenu", StringComparison.OrdinalIgnoreCase))
		{
			GameObject gameObject = GameObject.Find("Main Camera");
			if ((bool)gameObject)
			{
				Transform transform = gameObject.transform.Find("CloudConfictMessage");
				if ((bool)transform)
				{
					UnityEngine.Component component = gameObject.GetComponent("MUI_setup_ShowHide");
					if ((bool)component)
					{
						component.SendMessage("MUISetupHideAll", true, SendMessageOptions.DontRequireReceiver);
					}
					transform.gameObject.SetActive(true);
					return true;
				}
			}
		}
		return false;
	}

	public override void PlaySound(SoundType sndType)
	{
		if (sndType == SoundType.ClickButton)
		{
			MUI_Sound.Play(0);
		}
	}

	public override bool IsShowImportFromOldCloudButton()
	{
		return false;
	}

	public override void OnImportFromOldCloud()
	{
		SceneManager.LoadScene("ImportExport");
	}

	public override bool IsShowFirstTimeLoginImportOldCloudMessage()
	{
		return false;
	}

	public override string ExportGameSave()
	{
		return SaveLoad.CreateSaveString();
	}

	public override void ImportGameSave(string cloudSave)
	{
		SaveLoad.ApplyLoadString(cloudSave);
	}

	public override string GetSavePreviewLabels()
	{
		string empty = string.Empty;
		// One label per line, in the same order as the values from GetSavePreview.
		empty = ((!(empty == string.Empty)) ? (empty + "\n" + Trl.Get("tCash")) : Trl.Get("tCash"));
		empty += "\n" + Trl.Get("tUpgrades");
		empty += "\n" + Trl.Get("tMissions");
		empty += "\n" + Trl.Get("tStars");
		return empty + "\n" + Trl.Get("tScore");
	}

	public override string GetSavePreview(string save)
	{
		// save must not be null; an empty save gives an empty preview.
		if (save.Length > 0)
		{
			string empty = string.Empty;
			// CountSaveData fills six counters; indices 0 to 4 are shown, with 0 and 4 formatted
			// as cash.
			int[] array = new int[6];
			SaveLoad.CountSaveData(save, array);
			empty = ((!(empty == string.Empty)) ? (empty + "\n" + Format.Cash(array[0])) : Format.Cash(array[0]));
			empty = empty + "\n" + array[1];
			empty = empty + "\n" + array[2];
			empty = empty + "\n" + array[3];
			empty = empty + "\n" + Format.Cash(array[4]);
			return empty;
		}
		return string.Empty;
	}

	public override CompareSaveResult CompareSave(string save1, string save2)
	{
		if (save1 == save2)
		{
			return CompareSaveResult.Equal;
		}
		// An empty save counts as older than any non-empty one, and two empty saves are equal.
		if (save1.Length == 0)
		{
			return (save2.Length <= 0) ? CompareSaveResult.Equal : CompareSaveResult.Worse;
		}
		if (save2.Length == 0)
		{
			return CompareSaveResult.Better;
		}
		int[] array = new int[6];
		int[] array2 = new int[6];
		SaveLoad.CountSaveData(save1, array);
		SaveLoad.CountSaveData(save2, array2);
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < array.Length; i++)
		{
			// Index 0 only counts when both saves agree on index 1.
			if (i == 0 && array[1] != array2[1])
			{
				continue;
			}
			if (array[i] > array2[i])
			{
				num++;
			}
			else if (array[i] < array2[i])
			{
				num2++;
			}
		}
		// Newer only if some counter is higher and none lower; {5,3} against {4,3} is newer, {5,2}
		// against {4,3} is Conflict.
		if (num <= 0)
		{
			return (num2 > 0) ? CompareSaveResult.Worse : CompareSaveResult.Equal;
		}
		if (num2 <= 0)
		{
			return CompareSaveResult.Better;
		}
		return CompareSaveResult.Conflict;
	}
}
