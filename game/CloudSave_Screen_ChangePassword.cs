/*
 * Lets a logged-in user change the account password. ActivateScreen resets the fields and shows
 * the session email. OnClickChangePassword validates the input and launches a ChangePassword
 * server coroutine, which reports back through OnStartCoroutine and OnEndCoroutine. On success,
 * the new password goes into the session and, when remember-password was stored as on, into saved
 * storage. runningCoroutine keeps requests from overlapping, and passwordChanged blocks a second
 * change until the screen is activated again.
 */
using UnityEngine;

public class CloudSave_Screen_ChangePassword : CloudSave_Screen
{
	public TextMesh emailText;
	public MUI_InputText oldPasswordField;
	public MUI_InputText newPasswordField;
	public MUI_InputText repeatNewPasswordField;

	public override void ActivateScreen()
	{
		gameObject.SetActive(true);
		
		InfoMessage (string.Empty);
		
		newPassword = string.Empty;
		
		emailText.text = CloudSave_UserSession.logged_email;
		
		oldPasswordField.text = string.Empty;
		newPasswordField.text = string.Empty;
		repeatNewPasswordField.text = string.Empty;
		
		// Clearing this flag re-enables OnClickChangePassword, which ignores clicks once a change
		// has succeeded.
		passwordChanged = false;
	}

	public override void DeactivateScreen()
	{
		// A request still in flight is destroyed and forgotten, so any later callback from it no
		// longer matches runningCoroutine and is ignored.
		if (runningCoroutine != null)
		{
			runningCoroutine.Destroy();
			runningCoroutine = null;
		}
		
		gameObject.SetActive(false);
	}

	private CloudSave_ServerCoroutine_ChangePassword runningCoroutine = null;
	private bool passwordChanged = false;
	private string newPassword = string.Empty;
	
	public override void OnStartCoroutine(CloudSave_ServerCoroutine coroutine)
	{
		// Callbacks from any coroutine other than the current one are logged and dropped.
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
		
		// The result is read before Destroy because the coroutine object is discarded immediately
		// after.
		passwordChanged = runningCoroutine.GetResult();
		
		runningCoroutine.Destroy();
		runningCoroutine = null;
		
		if (!passwordChanged)
			return;
		
		InfoMessage ("tCloudPasswordChangedInfo");

		// newPassword still holds the value captured when the request was launched.
		CloudSave_UserSession.logged_password = newPassword;
		
		// The stored copy is overwritten only when the remember flag exists and is nonzero;
		// otherwise it is left as it was.
		if (PlayerPrefs.HasKey("CloudSave_rememberpassword") && PlayerPrefs.GetInt("CloudSave_rememberpassword") != 0)
		{
			SaveWrapper.SetString("CloudSave_password", newPassword);
		}
	}

	public void OnClickBack()
	{
		CloudSave_Controller.Instance.On_ChangePasswordScreen_Back();
	}
	
	public void OnClickChangePassword()
	{
		if (runningCoroutine != null)
			return;
		
		if (passwordChanged)
			return;
		
		string oldPassword = oldPasswordField.text;
		newPassword = newPasswordField.text;
		
		if(oldPassword.Length == 0)
		{
			InfoMessage ("tCloudOldPasswordEmptyMessage");
			return;
		}
		
		if (newPassword.Length < CloudSave_Config.minPasswordLength)
		{
			InfoMessage ("tCloudPasswordTooShortMessage");
			
			// The message's %d placeholder becomes the configured minimum, e.g. a minimum of 6
			// gives a text with 6 in its place.
			messageField.text = messageField.text.Replace("%d", CloudSave_Config.minPasswordLength.ToString());
			
			return;
		}
		
		if(newPassword != repeatNewPasswordField.text)
		{
			InfoMessage ("tCloudEnterRepeatPasswordDiffersMessage");
			return;
		}
		
		runningCoroutine = CloudSave_ServerCoroutine.Instantiate(CloudSave_ServerCoroutine.CoroutineType.ChangePassword, this) as CloudSave_ServerCoroutine_ChangePassword;
		runningCoroutine.InitParams(
			oldPassword,
			newPassword
		);
		StartCoroutine (runningCoroutine.Run ());
	}

}
