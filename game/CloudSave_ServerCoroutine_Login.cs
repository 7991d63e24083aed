using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers a new account or logs in; the answer gives the session id and the account's cloud save
/// ("" when it holds none). The local save sent with a login is kept by the server when the account
/// holds no save yet.
/// </summary>
public class CloudSave_ServerCoroutine_Login : CloudSave_ServerCoroutine
{
	private bool register;
	private string email = string.Empty;
	private string password = string.Empty;
	private string localSave = string.Empty;
	private bool loadSaveResult = false;
	private string loadedSave = string.Empty;

	public void InitParams(bool _register, string _email, string _password, string _localSave)
	{
		register = _register;
		email = _email;
		password = _password;
		localSave = _localSave;
	}

	public override CoroutineType GetCoroutineType()
	{
		return CoroutineType.Login;
	}

	public bool GetLoadSaveResult()
	{
		return loadSaveResult;
	}

	public string GetLoadedSave()
	{
		return loadedSave;
	}

	protected override string Action()
	{
		return register ? "register" : "login";
	}

	protected override void AddFields(WWWForm form)
	{
		form.AddField("email", email);
		form.AddField("password", HashPassword(password));
		form.AddField("local_save", localSave);
	}

	protected override void ReadAnswer(Dictionary<string, string> answer)
	{
		CloudSave_UserSession.session_id = answer["session_id"];
		loadSaveResult = answer.TryGetValue("save", out loadedSave);
	}
}
