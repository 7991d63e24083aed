using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// One request to the cloud-save server (CloudSave_Config.URLtoServer). The form carries "action",
/// the game's id, version, save name, texts language and CloudSave_Config.gameHashCode, plus the
/// fields of the subclass. The answer is text lines: "OK" then "name=value" lines (values escaped as
/// in a URL), or a single "&lt;ERROR=key#code&gt;" line, which is handed to the callback as it is.
/// </summary>
public abstract class CloudSave_ServerCoroutine
{
	public enum CoroutineType { ChangePassword, LoadGameSave, Login, SendResetPassword, StoreGameSave }

	protected CloudSave_CoroutineCallback callback;
	protected bool result = false;
	protected bool destroyed = false;

	/// <summary>
	/// Gives the request of that type; it calls back only once Run is started.
	/// </summary>
	public static CloudSave_ServerCoroutine Instantiate(CoroutineType type, CloudSave_CoroutineCallback callback)
	{
		CloudSave_ServerCoroutine coroutine;
		switch (type)
		{
			case CoroutineType.ChangePassword: coroutine = new CloudSave_ServerCoroutine_ChangePassword(); break;
			case CoroutineType.LoadGameSave: coroutine = new CloudSave_ServerCoroutine_LoadGameSave(); break;
			case CoroutineType.Login: coroutine = new CloudSave_ServerCoroutine_Login(); break;
			case CoroutineType.SendResetPassword: coroutine = new CloudSave_ServerCoroutine_SendResetPassword(); break;
			default: coroutine = new CloudSave_ServerCoroutine_StoreGameSave(); break;
		}
		coroutine.callback = callback;
		return coroutine;
	}

	public static implicit operator bool(CloudSave_ServerCoroutine coroutine)
	{
		return coroutine != null && !coroutine.destroyed;
	}

	public abstract CoroutineType GetCoroutineType();

	public bool GetResult()
	{
		return result;
	}

	/// <summary>
	/// Cancels the request quietly: no callback follows.
	/// </summary>
	public void Destroy()
	{
		destroyed = true;
	}

	protected abstract string Action();

	protected abstract void AddFields(WWWForm form);

	/// <summary>
	/// Reads the fields of a successful answer.
	/// </summary>
	protected virtual void ReadAnswer(Dictionary<string, string> answer)
	{
	}

	public IEnumerator Run()
	{
		callback.OnStartCoroutine(this);
		if (destroyed)
			yield break;

		CloudSave_GameInterface game = CloudSave_GameInterface.instance;
		WWWForm form = new WWWForm();
		form.AddField("action", Action());
		form.AddField("game_id", game.GetGameID());
		form.AddField("game_version", game.GetGameVersion());
		form.AddField("save_name", game.GetSaveName());
		form.AddField("lang", game.GetTextsLanguageID());
		form.AddField("game_hash", CloudSave_Config.gameHashCode);
		AddFields(form);

		WWW www = new WWW(CloudSave_Config.URLtoServer, form);
		yield return www;
		if (destroyed)
			yield break;

		if (!string.IsNullOrEmpty(www.error))
		{
			if (CloudSave_Debug.debugLog)
				Debug.Log("CloudSave: " + www.error);
			callback.InfoMessage("<ERROR=tCloudErrorConnectingServer#" + (int)ServerWWWErrorCode.ErrorConnectingServer + ">");
		}
		else
		{
			string[] lines = www.text.Split('\n');
			if (lines[0].Trim() == "OK")
			{
				Dictionary<string, string> answer = new Dictionary<string, string>();
				for (int i = 1; i < lines.Length; i++)
				{
					int eq = lines[i].IndexOf('=');
					if (eq > 0)
						answer[lines[i].Substring(0, eq)] = WWW.UnEscapeURL(lines[i].Substring(eq + 1).Trim());
				}
				result = true;
				ReadAnswer(answer);
			}
			else
			{
				callback.InfoMessage(lines[0].Trim());
			}
		}
		callback.OnEndCoroutine(this);
	}

	/// <summary>
	/// A password travels as the md5 of the password followed by CloudSave_Config.md5salt (lowercase
	/// hex); the server adds its own salt before it keeps it.
	/// </summary>
	protected static string HashPassword(string password)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password + CloudSave_Config.md5salt));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
