using UnityEngine;

/// <summary>
/// CloudSave Configuration, common client and server, to be incorporated also in the server side.
/// </summary>
public static class CloudSave_Config
			{
			#region Configuration

	/// <summary>
	/// Configures if encryption for Login, CreateAccount, ChangePassword is used. Must be set also in "Server.php" the same value!
	/// If set, the Server.php tries to load the Cryto Library from "Asset/CloudSave/Game_Library/CloudSave_Crypto.php"! Check error.log
	/// if something is wrong (not installed?).
	/// </summary>
	public static bool useEncryption = false;
	/// <summary>
	/// The game hash code 512bits.
	/// </summary>
	public static string gameHashCode = "GAME_HASH_CODE_PLACEHOLDER";

	/// <summary>
	/// URL to Server.php in your webiste.
	/// </summary>
	public static string URLtoServer = "http://cloud.example/Game/Server.php";

	/// <summary>
	/// Unique md5 salt key, this must be the same also in "private_library.php"! Do not handle anybody else!
	/// !!! Replace this value in your code with your own unique md5salt !!! If this salt is used, the md5 hash will be more secure, but only in combination
	/// whith your private_library.php with the same salt inside ! Dont handle the salt to someone else. Additional random salt will be appended by system.
	/// The new md5 php function md5($Password, $md5salt) will append the salt in the middle, so: "MyPass"+"random_salt"+"md5salt" and then calculates md5 sum
	/// That means, that the md5 password in cloudplayer db can only be checked by the same "md5salt" and your game, DO NOT HANDLE TO ANYBODY!!!
	/// </summary>
	public static string md5salt = "MD5_SALT_PLACEHOLDER";

	/// <summary>
	/// Minimal Login Password Length. Set the same also serverside int the private_library.php
	/// </summary>
	public static int minPasswordLength = 4;

	/// <summary>
	/// Seconds of timeout after which login request is finished in background "silent" mode (when the game is opened).
	/// </summary>
	public static int backgroundLoginTimeout = 10;

	/// <summary>
	/// Seconds of timeout/delay after which the silent store request is sent in background in autosave mode.
	/// </summary>
	public static int backgroundStoreTimeout = 15;

	/// <summary>
	/// Name of the Unity scene that holds the CloudSave screens; it must match a scene in the build
	/// list or loading it fails.
	/// </summary>
	public static string cloudSaveSceneName = "CloudSave";

#endregion
			}
