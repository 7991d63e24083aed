/*
 * Cloud save menu screen. On activation it exports and previews the local save, then either reuses
 * a cloud save already received this session or starts a LoadGameSave server coroutine to fetch
 * one. Comparing the two saves decides whether the import button, the export button or both are
 * shown. Only one coroutine is tracked, in runningCoroutine, and while it is set the transfer,
 * password and logout clicks are ignored. Importing or exporting a save judged worse needs a
 * second click within five seconds, and Update times out the pending confirmation.
 */
using UnityEngine;

public class CloudSave_Screen_Menu : CloudSave_Screen {

	public TextMesh loginInfoText;
	public TextMesh previewLabelsText;
	public TextMesh localSavePreviewText;
	public TextMesh cloudSavePreviewText;
	public GameObject importButton;
	public GameObject exportButton;
	public GameObject importFromOldCludButton;

	/// <summary>
	/// Set from the start of a server request until OnEndCoroutine or DeactivateScreen destroys it.
	/// Being non-null works as a busy flag for the click handlers.
	/// </summary>
	private CloudSave_ServerCoroutine runningCoroutine;
	/// <summary>
	/// Local save as exported on activation, replaced by the cloud save after an import. It is what
	/// an export uploads.
	/// </summary>
	private string localSave = string.Empty;
	/// <summary>
	/// Time.time of an unconfirmed import or export of a worse save. Zero means no confirmation is
	/// pending.
	/// </summary>
	private float confirmImportOlderTime;
	private float confirmExportOlderTime;


	public override void ActivateScreen() {
		gameObject.SetActive(true);
		
		InfoMessage(string.Empty);

		loginInfoText.text = TranslateText("tCloudInfoLoggedAsEmail") + " " + CloudSave_UserSession.logged_email;

		// Both transfer buttons stay hidden until the cloud save is known and compared.
		importButton.SetActive(false);
		exportButton.SetActive(false);

		if (importFromOldCludButton != null) {
			importFromOldCludButton.gameObject.SetActive(CloudSave_GameInterface.instance.IsShowImportFromOldCloudButton());
		}

		if (previewLabelsText != null) {
			previewLabelsText.text = CloudSave_GameInterface.instance.GetSavePreviewLabels();
		}

		localSave = CloudSave_GameInterface.instance.ExportGameSave();
		localSavePreviewText.text = CloudSave_GameInterface.instance.GetSavePreview(localSave);

		// A cloud save received earlier in this session is reused instead of asking the server
		// again.
		if (CloudSave_UserSession.cloudSaveReceived) {
			UpdateAfterReceivedCloudSave();
		}
		else {
			cloudSavePreviewText.text = string.Empty;
			
			runningCoroutine = CloudSave_ServerCoroutine.Instantiate(CloudSave_ServerCoroutine.CoroutineType.LoadGameSave, this);
			StartCoroutine(runningCoroutine.Run());
		}
	}

	public override void DeactivateScreen() {
		// Any request still running is destroyed and forgotten, so the next activation starts
		// without one.
		if (runningCoroutine) {
			runningCoroutine.Destroy();
			runningCoroutine = null;
		}
		gameObject.SetActive(false);
	}

    public void Update() {
        // Example: a warning shown at Time.time 20 is cleared by the first frame after 25, and the
        // stamp is reset, so the next click asks again.
        if (confirmImportOlderTime > 0.0f && Time.time - confirmImportOlderTime > 5.0f) {
            confirmImportOlderTime = 0.0f;
            InfoMessage(string.Empty);
        }
        if (confirmExportOlderTime > 0.0f && Time.time - confirmExportOlderTime > 5.0f) {
            confirmExportOlderTime = 0.0f;
            InfoMessage(string.Empty);
        }
    }    
	
	public override void OnStartCoroutine(CloudSave_ServerCoroutine coroutine) {
		if (coroutine != runningCoroutine) {
			Debug.LogError("coroutine != runningCoroutine");
			return;
		}

        // A new request cancels any pending worse-save confirmation.
        if (confirmImportOlderTime > 0.0f) {
            confirmImportOlderTime = 0.0f;
        }
        if (confirmExportOlderTime > 0.0f) {
            confirmExportOlderTime = 0.0f;
        }

        InfoMessage(string.Empty);
        importButton.SetActive(false);
        exportButton.SetActive(false);
        if (coroutine.GetCoroutineType() == CloudSave_ServerCoroutine.CoroutineType.LoadGameSave) {
            cloudSavePreviewText.text = TranslateText("tCloudDownloadingCloudSaveInfo");
        }
	}
	
	public override void OnEndCoroutine(CloudSave_ServerCoroutine coroutine) {
		if (coroutine == null) {
			return;
		}
		// Only the tracked coroutine is handled. A different one is logged and left alone.
		if (coroutine != runningCoroutine) {
			Debug.LogError("coroutine != runningCoroutine");
			return;
		}
		if (runningCoroutine.GetCoroutineType() == CloudSave_ServerCoroutine.CoroutineType.LoadGameSave) {
			OnEndCoroutineLoad();
        } else if (runningCoroutine.GetCoroutineType() == CloudSave_ServerCoroutine.CoroutineType.StoreGameSave) {
            OnEndCoroutineStore();
        }
        else {
			Debug.LogError("unknown coroutine");
		}
		// Reached for every type, including the unknown case, so runningCoroutine is cleared
		// whenever the tracked request ends.
		runningCoroutine.Destroy();
		runningCoroutine = null;
	}

	protected void OnEndCoroutineLoad() {
		bool result = runningCoroutine.GetResult();
		
		// On failure the info text is left as the coroutine set it; the previews are refreshed only
		// from a cloud save received in this session, so no upload is offered over an unknown one.
		if (result) {
			InfoMessage(string.Empty);
		}
		
		if (result) {
			string cloudSave = ((CloudSave_ServerCoroutine_LoadGameSave)runningCoroutine).GetResultLoadedSave();

			// The downloaded save goes to the controller. The previews below are driven by
			// CloudSave_UserSession rather than by this local value.
			CloudSave_Controller.Instance.OnReceivedCloudSave(this, cloudSave);
		}
		
		if (CloudSave_UserSession.cloudSaveReceived) {
			UpdateAfterReceivedCloudSave();
		}
		else {
			cloudSavePreviewText.text = string.Empty;
		}
	}

	protected void OnEndCoroutineStore() {
		bool result = runningCoroutine.GetResult();
		
		if (result) {
			// After a successful upload both buttons are hidden, and the cloud preview is redrawn
			// from the session's cloudSave.
			CloudSave_Controller.Instance.OnSendSaveToCloud(this, localSave);
			
			InfoMessage(string.Empty);
			cloudSavePreviewText.text = CloudSave_GameInterface.instance.GetSavePreview(CloudSave_UserSession.cloudSave);
			
			exportButton.SetActive(false);
			importButton.SetActive(false);
		}
		else {
			// On failure the comparison is redone, so the buttons return to what they offered
			// before the upload.
			UpdateAfterReceivedCloudSave();
		}
	}

	protected void UpdateAfterReceivedCloudSave() {
		if (CloudSave_UserSession.cloudSave.Length > 0) {
			cloudSavePreviewText.text = CloudSave_GameInterface.instance.GetSavePreview(CloudSave_UserSession.cloudSave);
		}else {
			cloudSavePreviewText.text = TranslateText("tCloudNoSaveInCloudInfo");
		}
		
		// CompareSave(cloud, local) drives the buttons. Better shows import, Worse shows export,
		// Conflict shows both, and any other result hides both.
		CloudSave_GameInterface.CompareSaveResult compareResult = CloudSave_GameInterface.instance.CompareSave(CloudSave_UserSession.cloudSave, localSave);
		importButton.SetActive(compareResult == CloudSave_GameInterface.CompareSaveResult.Better || compareResult == CloudSave_GameInterface.CompareSaveResult.Conflict);
		exportButton.SetActive(compareResult == CloudSave_GameInterface.CompareSaveResult.Worse || compareResult == CloudSave_GameInterface.CompareSaveResult.Conflict);

		if (compareResult == CloudSave_GameInterface.CompareSaveResult.Conflict) {
			InfoMessage("tCloudMessageSavesConflictInfoCloudMenu");
		}
	}

	public void OnClickBack() {
		CloudSave_Controller.Instance.On_MenuScreen_Back();
	}

	public void OnClickSetPassword() {
		if(runningCoroutine != null) {
			return;
		}
		
		CloudSave_Controller.Instance.On_MenuScreen_SetPassword();
	}
	
	public void OnClickLogout() {
		if(runningCoroutine != null) {
			return;
		}
		
		CloudSave_Controller.Instance.On_MenuScreen_Logout();
	}

	public void OnClickImport() {
        if (runningCoroutine != null || confirmExportOlderTime > 0.0f) {
			return;
		}

		// With an empty cloud save a click does nothing.
		if (CloudSave_UserSession.cloudSave.Length > 0) {
		    CloudSave_GameInterface.CompareSaveResult compareResult = CloudSave_GameInterface.instance.CompareSave(CloudSave_UserSession.cloudSave, localSave);

            // If the cloud save is Worse, the first click only warns and stamps the time. A second
            // click before Update clears the stamp imports it. Example: first click at 20, a click
            // at 23 imports, and a click at 26 warns again.
            if (  compareResult != CloudSave_GameInterface.CompareSaveResult.Worse || confirmImportOlderTime > 0.0f) {
                if (confirmImportOlderTime > 0.0f) {
                    confirmImportOlderTime = 0.0f;
                    InfoMessage(string.Empty);
                }

                CloudSave_GameInterface.instance.ImportGameSave(CloudSave_UserSession.cloudSave);

                // The imported save becomes the local save, so a later export sends it and the
                // previews match.
                localSave = CloudSave_UserSession.cloudSave;
                localSavePreviewText.text = CloudSave_GameInterface.instance.GetSavePreview(localSave);

                exportButton.SetActive(false);
                importButton.SetActive(false);
            }
            else {
                InfoMessage("tCloudConfirmImportWorseSaveMessage");
                confirmImportOlderTime = Time.time;
            }
		}
	}

	public void OnClickExport() {
        if (runningCoroutine != null || confirmImportOlderTime > 0.0f) {
			return;
		}

        // Here the arguments are the other way round, local against cloud, so Worse means the
        // local save is the one judged worse.
        if (CloudSave_GameInterface.instance.CompareSave(localSave, CloudSave_UserSession.cloudSave) != CloudSave_GameInterface.CompareSaveResult.Worse || confirmExportOlderTime > 0.0f) {
            if (confirmExportOlderTime > 0.0f) {
                confirmExportOlderTime = 0.0f;
                InfoMessage(string.Empty);
            }

            // InitParams has to run after Instantiate and before Run so that the upload carries
            // localSave.
            runningCoroutine = CloudSave_ServerCoroutine.Instantiate(CloudSave_ServerCoroutine.CoroutineType.StoreGameSave, this);
            (runningCoroutine as CloudSave_ServerCoroutine_StoreGameSave).InitParams(localSave);
            StartCoroutine(runningCoroutine.Run());
        }
        else {
            InfoMessage("tCloudConfirmExportWorseSaveMessage");
            confirmExportOlderTime = Time.time;
        }
	}

	public void OnClickImportFromOldCloud() {
		CloudSave_GameInterface.instance.OnImportFromOldCloud();
	}
}
