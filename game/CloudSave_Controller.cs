/*
 * Routes the CloudSave screens' callbacks, all reaching one scene component through the static
 * Instance, to the next screen or back to the main menu scene. Only one screen is active at a
 * time, tracked in currentScreen. The PlayerPrefs keys "CloudSave_password" and "UsedCloudStorage"
 * decide the automatic login on entry and the first-login import offer.
 */
using UnityEngine;

/// <summary>
/// The screen flow of the CloudSave scene. Showing a screen deactivates the current one and
/// activates the next. On entering, a stored password (or a session already logged in) logs in
/// automatically; otherwise the player chooses login or register.
/// </summary>
public class CloudSave_Controller : MonoBehaviour
{
	public static CloudSave_Controller Instance;

	public CloudSave_Screen_SelectLoginOrRegister selectScreen;
	public CloudSave_Screen_Login loginScreen;
	public CloudSave_Screen_Login autoLoginScreen;
	public CloudSave_Screen_Menu menuScreen;
	public CloudSave_Screen_ChangePassword changePasswordScreen;
	public CloudSave_Screen_ResetPassword resetPasswordScreen;
	public CloudSave_Screen_ImportOldCloudMessage importOldCloudMessageScreen;

	private CloudSave_Screen currentScreen;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		// Clears Instance only while it still points here, so a newer controller that registered
		// itself in its own Awake is not unset.
		if (Instance == this)
			Instance = null;
	}

	void Start()
	{
		// Either a stored password or a live session is enough to try. If that login fails, the
		// screen calls On_LoginScreen_FailedAutoLogin and the normal login screen follows.
		if (PlayerPrefs.HasKey("CloudSave_password") || CloudSave_UserSession.IsLoggedIn())
			ShowScreen(autoLoginScreen);
		else
			ShowScreen(selectScreen);
	}

	void ShowScreen(CloudSave_Screen screen)
	{
		// Null only on the first call, which comes from Start.
		if (currentScreen != null)
			currentScreen.DeactivateScreen();
		currentScreen = screen;
		screen.ActivateScreen();
	}

	public void OnSelectScreen_ShowLogin(bool register)
	{
		ShowScreen(loginScreen);
		if (register)
			loginScreen.OnClickSwitchRegister();
		else
			loginScreen.OnClickSwitchLogin();
	}

	public void On_LoginScreen_Back()
	{
		CloudSave_GameInterface.instance.BackToMainMenuScene();
	}

	public void On_LoginScreen_FailedAutoLogin()
	{
		ShowScreen(loginScreen);
	}

	public void On_LoginScreen_LoggedIn()
	{
		// Read before the key is written below, so the import offer can appear only on the first
		// login recorded on this device.
		bool firstTime = !PlayerPrefs.HasKey("UsedCloudStorage");
		PlayerPrefs.SetInt("UsedCloudStorage", 1);
		PlayerPrefs.Save();
		if (firstTime && CloudSave_GameInterface.instance.IsShowFirstTimeLoginImportOldCloudMessage())
			ShowScreen(importOldCloudMessageScreen);
		else
			ShowScreen(menuScreen);
	}

	public void On_LoginScreen_ResetPassword()
	{
		ShowScreen(resetPasswordScreen);
	}

	public void On_ResetPasswordScreen_Back()
	{
		ShowScreen(loginScreen);
	}

	public void On_MenuScreen_Back()
	{
		CloudSave_GameInterface.instance.BackToMainMenuScene();
	}

	public void On_MenuScreen_SetPassword()
	{
		ShowScreen(changePasswordScreen);
	}

	public void On_MenuScreen_Logout()
	{
		CloudSave_UserSession.clearUserAndSession();
		// Deleting the stored password along with the session stops Start from logging in
		// automatically the next time the scene opens.
		PlayerPrefs.DeleteKey("CloudSave_password");
		ShowScreen(loginScreen);
	}

	public void On_ChangePasswordScreen_Back()
	{
		ShowScreen(menuScreen);
	}

	public void On_ImportOldCloudMessage_Yes()
	{
		CloudSave_GameInterface.instance.OnImportFromOldCloud();
	}

	public void On_ImportOldCloudMessage_No()
	{
		ShowScreen(menuScreen);
	}

	public void OnReceivedCloudSave(CloudSave_Screen screen, string save)
	{
		// Both this and OnSendSaveToCloud leave the save in the session and flag it as received.
		CloudSave_UserSession.cloudSave = save;
		CloudSave_UserSession.cloudSaveReceived = true;
	}

	public void OnSendSaveToCloud(CloudSave_Screen screen, string save)
	{
		CloudSave_UserSession.cloudSave = save;
		CloudSave_UserSession.cloudSaveReceived = true;
	}
}
