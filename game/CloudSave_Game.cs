/*
 * Connects the game to the cloud-save layer. It supplies the game ID, version, language and
 * translations, handles scene changes and the conflict dialog, and converts saves to and from
 * strings through SaveLoad. SaveLoad.CountSaveData reduces a save to an array of counters, which
 * both the preview text and CompareSave read. GetSavePreviewLabels and GetSavePreview produce
 * matching newline-separated lines, so each label lines up with one value.
 */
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
		// With no stored language the language selection scene is shown instead of the main menu.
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
		GameObject mainCamera = GameObject.Find("Main Camera");
		// Returns null if the camera or its status text child is missing.
		return (!mainCamera) ? null : (mainCamera.transform.Find("Screen_Main/Cloud_Status_Text") ? mainCamera.transform.Find("Screen_Main/Cloud_Status_Text").gameObject : null);
	}

	public override bool ShowCloudSavesConflictMessageBox()
	{
		// The conflict box is only looked for in the main menu scene; false reports that no box
		// was shown.
		if (string.Equals(SceneManager.GetActiveScene().name, "mainmenu", StringComparison.OrdinalIgnoreCase))
		{
			GameObject mainCamera = GameObject.Find("Main Camera");
			if ((bool)mainCamera)
			{
				Transform conflictMessage = mainCamera.transform.Find("CloudConfictMessage");
				if ((bool)conflictMessage)
				{
					UnityEngine.Component component = mainCamera.GetComponent("MUI_setup_ShowHide");
					if ((bool)component)
					{
						// Hides the other menu screens before the conflict message is shown.
						component.SendMessage("MUISetupHideAll", true, SendMessageOptions.DontRequireReceiver);
					}
					conflictMessage.gameObject.SetActive(true);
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
		string labels = string.Empty;
		// labels is still empty here, so this yields just the cash label.
		labels = ((!(labels == string.Empty)) ? (labels + "\n" + Trl.Get("tCash")) : Trl.Get("tCash"));
		labels += "\n" + Trl.Get("tUpgrades");
		labels += "\n" + Trl.Get("tMissions");
		labels += "\n" + Trl.Get("tStars");
		return labels + "\n" + Trl.Get("tScore");
	}

	public override string GetSavePreview(string save)
	{
		if (save.Length > 0)
		{
			string preview = string.Empty;
			int[] counts = new int[6];
			SaveLoad.CountSaveData(save, counts);
			// Values follow the label order: counts[0] through counts[4], with cash and score
			// formatted by Format.Cash; counts[5] is not shown.
			preview = ((!(preview == string.Empty)) ? (preview + "\n" + Format.Cash(counts[0])) : Format.Cash(counts[0]));
			preview = preview + "\n" + counts[1];
			preview = preview + "\n" + counts[2];
			preview = preview + "\n" + counts[3];
			preview = preview + "\n" + Format.Cash(counts[4]);
			return preview;
		}
		return string.Empty;
	}

	public override CompareSaveResult CompareSave(string save1, string save2)
	{
		if (save1 == save2)
		{
			return CompareSaveResult.Equal;
		}
		// An empty save ranks below any non-empty one.
		if (save1.Length == 0)
		{
			return (save2.Length <= 0) ? CompareSaveResult.Equal : CompareSaveResult.Worse;
		}
		if (save2.Length == 0)
		{
			return CompareSaveResult.Better;
		}
		int[] counts1 = new int[6];
		int[] counts2 = new int[6];
		SaveLoad.CountSaveData(save1, counts1);
		SaveLoad.CountSaveData(save2, counts2);
		int aheadCount = 0;
		int behindCount = 0;
		for (int i = 0; i < counts1.Length; i++)
		{
			// Cash is left out when index 1 differs: counts1 {900,3,...} against counts2
			// {100,4,...} ignores cash and counts only index 1 as behind.
			if (i == 0 && counts1[1] != counts2[1])
			{
				continue;
			}
			if (counts1[i] > counts2[i])
			{
				aheadCount++;
			}
			else if (counts1[i] < counts2[i])
			{
				behindCount++;
			}
		}
		// Newer only if some counter is higher and none lower; {5,3} against {4,3} is newer, {5,2}
		// against {4,3} is Conflict.
		if (aheadCount <= 0)
		{
			return (behindCount > 0) ? CompareSaveResult.Worse : CompareSaveResult.Equal;
		}
		if (behindCount <= 0)
		{
			return CompareSaveResult.Better;
		}
		return CompareSaveResult.Conflict;
	}
}
