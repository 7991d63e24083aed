/*
 * Screen for choosing between registering and logging in. Both choices open the controller's login
 * screen with a flag, and Back goes through the login screen's back handler.
 */
using UnityEngine;

public class CloudSave_Screen_SelectLoginOrRegister : CloudSave_Screen {

	public TextMesh infoRegister;
	public TextMesh infoLogin;

	public override void ActivateScreen() {
		gameObject.SetActive(true);
		
		if (infoRegister != null && CloudSave_GameInterface.instance != null) {
			// When TranslateText returns the key itself, there is no translation, so the hint is
			// hidden instead of showing the raw key.
			if (CloudSave_GameInterface.instance.TranslateText("tCloudSelectRegisterInfo") == "tCloudSelectRegisterInfo") {
				infoRegister.gameObject.SetActive(false);
			}
		}
	
		if (infoLogin != null && CloudSave_GameInterface.instance != null) {
			if (CloudSave_GameInterface.instance.TranslateText("tCloudSelectLoginInfo") == "tCloudSelectLoginInfo") {
				infoLogin.gameObject.SetActive(false);
			}
		}
	}

	public override void DeactivateScreen() {
		gameObject.SetActive(false);
	}

	public void OnClickRegister() {
		// True asks the controller for the login screen in register mode, and the login button
		// passes false.
		CloudSave_Controller.Instance.OnSelectScreen_ShowLogin(true);
	}
	
	public void OnClickLogin() {
		CloudSave_Controller.Instance.OnSelectScreen_ShowLogin(false);
	}

	public void OnClickBack() {
		CloudSave_Controller.Instance.On_LoginScreen_Back();
	}
}
