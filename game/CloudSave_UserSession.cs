using UnityEngine;

/// <summary>
/// Here is saved logged player info, current session and user. Also temporary cloudsave data, that can come from
/// "silentLoginRequest", that is issued in background while no login screens are shown.
/// </summary>
public static class CloudSave_UserSession
	{
	/// <summary>
	/// Last logged in user email or username during this session. Can be empty string, when not logged yet or after "Disable game session".
	/// </summary>
	public static string logged_email = string.Empty;

	/// <summary>
	/// Last logged in user password (md5) during this session. Can be empty string, when not logged yet or after "Disable game session".
	/// </summary>
	public static string logged_password = string.Empty;
	/// <summary>
	/// Client can store cloudSave in background too, when he enters valid username/password.
	/// This will be used, when something will be mismatch in menus and user presses such button number,
	/// that would "inform him", that there are cloud saves available, or if he will enter the menu again,
	/// such info will appear again. When this cloudSave string is loaded, no more works are needed to
	/// questionize server again by network.
	/// </summary>
	public static string cloudSave = string.Empty;

	/// <summary>
	/// Set once a background login has filled cloudSave, so a later menu can use the stored string
	/// without a new request.
	/// </summary>
	public static bool cloudSaveReceived = false;

//--------------------------------------------------------------
	/// <summary>
	/// For testing purposes. If true, CloudSave_StoreObject.EnqueueStoreSaveRequest is sent wihout last save time checking.
	/// Can be set to true for port not logged playes at the begining of every game.
	/// </summary>
	public static bool everyCloudEnterLoginsToServer = false;
	/// <summary>
	/// These are plain statics with no reset here; clearUser and clearUserAndSession leave them
	/// untouched.
	/// </summary>
	public static string add_sku_items = string.Empty;
	public static int minimumDelayBetweenSavesInMinutes = 1;

	/// <summary>
	/// Session ID as a passport or identifier in the server side when logged. Empty when not logged.
	/// </summary>
	public static string session_id = string.Empty;

	/// <summary>
	/// RSA public key parts and the AES key and IV of the session; they are empty until encryption
	/// is negotiated.
	/// </summary>
	public static string publicModulus = string.Empty;
	public static string publicExponent = string.Empty;
	public static string AES_Key = string.Empty;
	public static string AES_IV = string.Empty;

	/// <summary>
	/// When encryption is off this always reports true; otherwise all four key values must be
	/// non-empty.
	/// </summary>
	public static bool IsEncryptionEstablished()
		{
		if (!CloudSave_Config.useEncryption)
			return true;
		if (publicModulus.Equals(string.Empty) || publicExponent.Equals(string.Empty) || AES_Key.Equals(string.Empty) || AES_IV.Equals(string.Empty))
			return false;
		return true;
		}

	/// <summary>
	/// Both email and password must be non-empty; session_id is not checked.
	/// </summary>
	public static bool IsLoggedIn()
		{
		if (logged_email.Equals(string.Empty) || logged_password.Equals(string.Empty))
			return false;
		return true;
		}

	/// <summary>
	/// Clears the identity and the cached save but keeps the session id and keys, so the encryption
	/// session stays established.
	/// </summary>
	public static void clearUser()
		{
		logged_email = string.Empty;
		logged_password = string.Empty;
		cloudSaveReceived = false;
		cloudSave = string.Empty;
		}	

	/// <summary>
	/// Full logout: after this call, IsLoggedIn returns false, and when encryption is on,
	/// IsEncryptionEstablished also returns false.
	/// </summary>
	public static void clearUserAndSession()
		{
		clearUser();
		session_id = string.Empty;
		publicModulus = string.Empty;
		publicExponent = string.Empty;
		AES_Key = string.Empty;
		AES_IV = string.Empty;
		}
	}
