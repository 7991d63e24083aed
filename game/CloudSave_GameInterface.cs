using UnityEngine;

/// <summary>
/// CloudSave Game Interface for games.
/// </summary>
public class CloudSave_GameInterface : MonoBehaviour
	{
	/// <summary>
	/// There is only one instance of this class allowed. If other is created, this will destroy the new one.
	/// This also happens when the scene is loaded again, the main_scene includes GameInterface, but new one is not
	/// constructed, because this still remains alive. When the CloudSave scene is loaded, there is not unity moved yet
	/// between the scenes, hence different (null) instance of GameInterface ontop of the scene, which is destroyed.
	/// </summary>
	public static CloudSave_GameInterface instance;

	/// <summary>
	/// Internal flag, if just created instance is destroyed. Used to check if destroying is not caused by OnDestroy event.
	/// </summary>
	protected bool destroyingUnwantedThis = false;

	/// <summary>
	/// Singleton setup: the first instance survives scene loads, and any later copy, such as the
	/// one placed in a reloaded scene, destroys itself.
	/// </summary>
	void Awake()
		{
		if (instance == null)
			{
			instance = this;
			DontDestroyOnLoad(gameObject);
			}
		else
			{
			// Destroy is deferred, so OnDestroy runs later; the flag must already be set when that
			// happens.
			destroyingUnwantedThis = true; // must be before Destroy, which calls OnDestroy (because Destroy is not immediate!)
			Destroy(gameObject);
			}
		}

	/// <summary>
	/// Clears the static only when the surviving instance goes away, so destroying a duplicate
	/// leaves the live instance registered.
	/// </summary>
	public virtual void OnDestroy()
		{
		if (instance == this)
			instance = null;
		}

	/// <summary>
	/// Get the 2 letter lowercase code of your texts translatation table. Must match with server, e.g. "en","es","de" etc.
	/// </summary>
	public virtual string GetTextsLanguageID()
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	/// <summary>
	/// Result of CompareSave, which compares save1 against save2.
	/// </summary>
	public enum CompareSaveResult { Equal, Better, Worse, Conflict };
	public enum SoundType { ClickButton };

	/// <summary>
	/// Translate one text key.
	/// </summary>
	public virtual string TranslateText(string trl)
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	public virtual string GetGameID()
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	public virtual string GetGameVersion()
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	/// <summary>
	/// Do cleanup and load MainMenuScene.
	/// </summary>
	public virtual void BackToMainMenuScene()
		{
		Debug.LogError("must be implemented");
		}

	/// <summary>
	/// Get name for or game saved slot.
	/// </summary>
	/// <returns>The save name.</returns>
	public virtual string GetSaveName()
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	/// <summary>
	/// Create save to upload to cloud.
	/// </summary>
	/// <returns>The game save.</returns>
	public virtual string ExportGameSave()
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	/// <summary>
	/// Import/load and activate cloud save to current game.
	/// </summary>
	/// <param name="cloudSave">Cloud save.</param>
	public virtual void ImportGameSave(string cloudSave)
		{
		Debug.LogError("must be implemented");
		}

	/// <summary>
	/// Return list of game dependent save item names/labels, that are shown in conflict message.
	/// </summary>
	/// <returns>The save preview labels.</returns>
	public virtual string GetSavePreviewLabels()
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	/// <summary>
	/// Return list of game dependent save items previews, that are shown in conflict message.
	/// </summary>
	/// <returns>The save preview.</returns>
	/// <param name="save">Save.</param>
	public virtual string GetSavePreview(string save)
		{
		Debug.LogError("must be implemented");
		return string.Empty;
		}

	/// <summary>
	/// Compare two saves.
	/// </summary>
	/// <returns>The result of the comparison.</returns>
	public virtual CompareSaveResult CompareSave(string save1, string save2)
		{
		Debug.LogError("must be implemented");
		// The default answer of Equal means an unimplemented comparison never reports a conflict.
		return CompareSaveResult.Equal;
		}

	/// <summary>
	/// Returns the cloud status line game object, to be hidden or activated.
	/// </summary>
	public virtual GameObject GetCloudStatusLineObject()
		{
		Debug.LogError("must be implemented");
		return null;
		}

	public virtual bool ShowCloudSavesConflictMessageBox()
		{
		Debug.LogError("must be implemented");
		return false;
		}

	public virtual void PlaySound(SoundType sndType)
		{
		Debug.LogError("must be implemented");
		}

	public virtual bool IsShowImportFromOldCloudButton()
		{
		Debug.LogError("must be implemented");
		return false;
		}

	public virtual void OnImportFromOldCloud()
		{
		Debug.LogError("must be implemented");
		}

	public virtual bool IsShowFirstTimeLoginImportOldCloudMessage()
		{
		Debug.LogError("must be implemented");
		return false;
		}
	}
