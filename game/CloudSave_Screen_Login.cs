/*
 * Runs login and registration for cloud saves, including a headless auto-login variant. Awake
 * selects auto-login when no switch-button text is assigned. ActivateScreen loads the stored
 * credentials, clears the session and picks Register or Login mode; in auto-login it immediately
 * calls OnClickLogin. OnClickLogin validates input (manual mode only) and starts a Login server
 * coroutine. OnEndCoroutine copies the credentials into the session, forwards any downloaded save
 * to the controller, persists preferences for manual logins and notifies the controller. While
 * runningCoroutine is set, new requests and mode switches are ignored.
 */
using UnityEngine;

public class CloudSave_Screen_Login : CloudSave_Screen
{
	public TextMesh switchLoginButtonText;
	public TextMesh switchRegisterButtonText;
	public float switchSelectedSizeMul = 1.2f;
	
	public CloudSave_Checkbox rememberPasswordToggle;
	public TextMesh loginButtonText;
		
	public TextMesh backButtonText;

	public MUI_InputText emailField;
	public MUI_InputText passwordField;
	public MUI_InputText repeatPasswordField;
	public TextMesh repeatPasswordLabel;
		
	public bool isAutoLogin = false;

	private void Awake()
	{
		// The isAutoLogin value is derived from the scene setup, overriding whatever the inspector
		// held.
		if (switchLoginButtonText == null)
		{
			this.isAutoLogin = true;
		}
		else
		{
			this.isAutoLogin = false;
		}
		
		if (switchLoginButtonText != null)
		{
			// The unscaled sizes are cached once, so UpdateModeFields always scales from the
			// original size instead of compounding each time.
			switchLoginCharacterSizeNormal = switchLoginButtonText.characterSize;
		}
		
		if (switchRegisterButtonText != null)
		{
			switchRegisterCharacterSizeNormal = switchRegisterButtonText.characterSize;
		}
	}
	
	public override void ActivateScreen()
	{
		gameObject.SetActive(true);
		
		InfoMessage (string.Empty);

		LoadFromPlayerPrefs();
		
		// With no stored password, auto-login falls back to the current session password, which
		// must be read before clearUser is called below.
		if (isAutoLogin && this.password.Length == 0)
		{
			if(CloudSave_UserSession.IsLoggedIn ())
			{
				this.password = CloudSave_UserSession.logged_password;
			}
		}

		CloudSave_UserSession.clearUser ();
		
		// A manual screen with no stored email opens in Register mode, and Back is relabelled as
		// Skip.
		if (!isAutoLogin && email.Length == 0)
		{
			this.mode = Mode.Register;
			InfoMessage ("tCloudRegisterInfo");
			this.backButtonText.text = TranslateText("tCloudButtonSkip");
		}
		else
		{
			if(this.backButtonText != null)
			{
				this.backButtonText.text = TranslateText("tCloudButtonBack");
			}
			this.mode = Mode.Login;
		}
		
		UpdateModeFields();
		
		// Auto-login has no fields, so it submits at once with the values loaded above.
		if (isAutoLogin)
		{
			OnClickLogin();
		}
	}
	
	public override void DeactivateScreen()
	{
		if (runningCoroutine != null)
		{
			runningCoroutine.Destroy();
			runningCoroutine = null;
		}
		
		gameObject.SetActive(false);
	}
	
	CloudSave_ServerCoroutine_Login runningCoroutine = null;
	private string email = string.Empty;
	private string password = string.Empty;
	
	enum Mode
	{
		Register,
		Login
	}
	private Mode mode;
	
	private float switchLoginCharacterSizeNormal;
	private float switchRegisterCharacterSizeNormal;

	public override void OnStartCoroutine(CloudSave_ServerCoroutine coroutine)
	{
		if (coroutine != runningCoroutine)
		{
			Debug.LogError("coroutine != runningCoroutine");
			return;
		}
		
		InfoMessage (string.Empty);
	}

	public override void OnEndCoroutine(CloudSave_ServerCoroutine coroutine)
	{
		if (coroutine == null)
			return;
		
		if (coroutine != runningCoroutine)
		{
			Debug.LogError("coroutine != runningCoroutine");
			return;
		}
		
		// All results are read before Destroy discards the coroutine.
		bool success = runningCoroutine.GetResult();
		bool loadSaveSuccess = runningCoroutine.GetLoadSaveResult();
		string loadedSave = string.Empty;
		if (loadSaveSuccess)
			loadedSave = runningCoroutine.GetLoadedSave();
		
		runningCoroutine.Destroy();
		runningCoroutine = null;
		
		// A failed auto-login is handed to the controller; a failed manual attempt just stays on
		// this screen.
		if (!success)
		{
			if (isAutoLogin)
			{
				// autologin failed: switch to manual login
				CloudSave_Controller.Instance.On_LoginScreen_FailedAutoLogin();
			}
			return;
		}
		
		InfoMessage (string.Empty);
		
		// update session vars
		CloudSave_UserSession.logged_email = this.email;
		// These are the values validated in OnClickLogin, or the ones loaded from storage in
		// auto-login.
		CloudSave_UserSession.logged_password = this.password;

		if (loadSaveSuccess)
		{
			CloudSave_Controller.Instance.OnReceivedCloudSave(this, loadedSave);
		}
		
		// update player prefs
		if (!isAutoLogin)
		{
			PlayerPrefs.SetString("CloudSave_email", this.email);
			
			bool rememberPassword = rememberPasswordToggle.isChecked;
			if (rememberPassword)
			{
				SaveWrapper.SetString("CloudSave_password", this.password);
			}
			else
			{
				PlayerPrefs.DeleteKey("CloudSave_password");
			}
			
			PlayerPrefs.SetInt("CloudSave_rememberpassword", rememberPassword ? 1 : 0);
		}
		
		// success: return to previous screen
		CloudSave_Controller.Instance.On_LoginScreen_LoggedIn ();
	}

	private void UpdateModeFields()
	{
		if (!this.isAutoLogin)
		{
			// The selected mode's label is enlarged, e.g. normal size 0.1 with multiplier 1.2
			// gives 0.12, while the other label stays at 0.1.
			switchLoginButtonText.characterSize = (switchLoginCharacterSizeNormal) * (this.mode == Mode.Login ? switchSelectedSizeMul : 1f);
			switchRegisterButtonText.characterSize = (switchRegisterCharacterSizeNormal) * (this.mode == Mode.Register ? switchSelectedSizeMul : 1f);
			
			this.repeatPasswordField.gameObject.SetActive(this.mode == Mode.Register);
			this.repeatPasswordLabel.gameObject.SetActive(this.mode == Mode.Register);
		
			if (this.loginButtonText != null)
			{
				this.loginButtonText.text = TranslateText(this.mode == Mode.Login ? "tCloudButtonLogin" : "tCloudButtonRegister");
			}
		}
	}

	void LoadFromPlayerPrefs()
	{
		if (PlayerPrefs.HasKey("CloudSave_email"))
			this.email = PlayerPrefs.GetString("CloudSave_email");
		else
			this.email = string.Empty;
		
		// Presence is checked through the PlayerPrefs key, but the value is read through
		// SaveWrapper, the same way it is written on login.
		if (PlayerPrefs.HasKey("CloudSave_password"))
			this.password = SaveWrapper.GetString("CloudSave_password");
		else
			this.password = string.Empty;
		
		if (!isAutoLogin)
		{
			this.emailField.text = this.email;
			this.passwordField.text = this.password;
			
			bool loadRememberPassword;
			// When no flag has ever been stored, remember-password defaults to checked.
			if (PlayerPrefs.HasKey("CloudSave_rememberpassword"))
				loadRememberPassword = (PlayerPrefs.GetInt("CloudSave_rememberpassword") != 0);
			else
				loadRememberPassword = true;
			
			rememberPasswordToggle.isChecked = loadRememberPassword;
		}
	}

	public void OnClickBack()
	{
		CloudSave_Controller.Instance.On_LoginScreen_Back();
	}
	
	public void OnClickSwitchLogin()
	{
		// Mode switches are ignored while a request runs, so the request's mode cannot change
		// under it.
		if (runningCoroutine != null)
			return;
		
		this.mode = Mode.Login;
		
		UpdateModeFields();
	}
	
	public void OnClickSwitchRegister()
	{
		if (runningCoroutine != null)
			return;
		
		this.mode = Mode.Register;
		
		UpdateModeFields();
	}
	
	public void OnClickLogin()
	{
		if (runningCoroutine != null)
			return;
		
		if (!isAutoLogin)
		{
			this.email = emailField.text;
			this.password = passwordField.text;
			
			if (!CloudSave_Utils.TestValidEmailFormat(this.email))
			{
				InfoMessage ("tCloudEnterValidEmailMessage");
				return;
			}
			
			if (this.password.Length < CloudSave_Config.minPasswordLength)
			{
				InfoMessage ("tCloudPasswordTooShortMessage");
				
				messageField.text = messageField.text.Replace("%d", CloudSave_Config.minPasswordLength.ToString());
				
				return;
			}
			
			if (this.mode == Mode.Register && this.password != this.repeatPasswordField.text)
			{
				InfoMessage ("tCloudEnterRepeatPasswordDiffersMessage");
				return;
			}
		}
		
		// Register sends an empty save, while Login exports and sends the current game save.
		runningCoroutine = CloudSave_ServerCoroutine.Instantiate(CloudSave_ServerCoroutine.CoroutineType.Login, this) as CloudSave_ServerCoroutine_Login;
		runningCoroutine.InitParams(
			this.mode == Mode.Register,
			this.email,
			this.password,
			(this.mode == Mode.Login) ? CloudSave_GameInterface.instance.ExportGameSave() : string.Empty
			);
		StartCoroutine(runningCoroutine.Run ());
	}
	
	public void OnClickResetPassword()
	{
		if (runningCoroutine != null)
			return;
		
		CloudSave_Controller.Instance.On_LoginScreen_ResetPassword();
	}

}
