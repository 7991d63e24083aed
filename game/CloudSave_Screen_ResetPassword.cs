/*
 * Password reset screen. It prefills the email from PlayerPrefs, checks the typed address, then
 * runs a single SendResetPassword server coroutine with it. passwordSend stays set after a
 * successful send, so later clicks do nothing until the screen is activated again.
 */
using UnityEngine;

public class CloudSave_Screen_ResetPassword : CloudSave_Screen {

	public MUI_InputText emailField;

	private string email = string.Empty;
	private CloudSave_ServerCoroutine_SendResetPassword runningCoroutine;
	private bool passwordSend;

	public override void ActivateScreen() {
		gameObject.SetActive(true);
		
		InfoMessage("tCloudSendResetPasswordStartInfo");
		
		// Reset on each activation so that a new request can be sent.
		passwordSend = false;
		
		if (PlayerPrefs.HasKey("CloudSave_email")) {
			email = PlayerPrefs.GetString("CloudSave_email");
			emailField.text = email;			
		}
		else {
			email = string.Empty;
			emailField.text = string.Empty;
		}
	}
	
	public override void DeactivateScreen() {
		if (runningCoroutine != null) {
			runningCoroutine.Destroy();
			runningCoroutine = null;
		}
		gameObject.SetActive(false);
	}

	
	public override void OnStartCoroutine(CloudSave_ServerCoroutine coroutine) {
		if (coroutine != runningCoroutine) {
			Debug.LogError("coroutine != runningCoroutine");
			return;
		}
	
		InfoMessage(string.Empty);
	}
	
	public override void OnEndCoroutine(CloudSave_ServerCoroutine coroutine) {
		if (coroutine == null) {
			return;
		}
		if (coroutine != runningCoroutine) {
			Debug.LogError("coroutine != runningCoroutine");
			return;
		}
		
		// Read before Destroy, because the result comes from the coroutine object.
		passwordSend = runningCoroutine.GetResult();
		
		runningCoroutine.Destroy();
		runningCoroutine = null;
	
		// On failure this method sets no message of its own.
		if (!passwordSend) {
			return;
		}
		
		InfoMessage("tCloudSendResetPasswordDoneInfo");	
	}
	
	public void OnClickBack() {
		CloudSave_Controller.Instance.On_ResetPasswordScreen_Back();
	}
	
	public void OnClickResetPassword() {
		if (runningCoroutine != null) {
			return;
		}	

		// A reset already sent during this activation blocks any further sends.
		if (passwordSend) {
			return;
		}
		
		email = emailField.text;
		
		// An invalid address stops here without contacting the server.
		if (!CloudSave_Utils.TestValidEmailFormat(email)) {
			InfoMessage("tCloudEnterValidEmailMessage");
			return;
		}
		
		runningCoroutine = CloudSave_ServerCoroutine.Instantiate(CloudSave_ServerCoroutine.CoroutineType.SendResetPassword, this) as CloudSave_ServerCoroutine_SendResetPassword;
		runningCoroutine.InitParams(email);
		StartCoroutine(runningCoroutine.Run());
	}
}
