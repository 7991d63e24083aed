/*
 * Asks the server to replace the password of the account behind the current session, sending the
 * old password along with the new one.
 */
using UnityEngine;

/// <summary>
/// Changes the logged-in account's password (the session tells whose).
/// </summary>
public class CloudSave_ServerCoroutine_ChangePassword : CloudSave_ServerCoroutine
{
	private string oldPassword = string.Empty;
	private string newPassword = string.Empty;

	public void InitParams(string _oldPassword, string _newPassword)
	{
		oldPassword = _oldPassword;
		newPassword = _newPassword;
	}

	public override CoroutineType GetCoroutineType()
	{
		return CoroutineType.ChangePassword;
	}

	protected override string Action()
	{
		return "change_password";
	}

	protected override void AddFields(WWWForm form)
	{
		// The session id picks the account. Both passwords go through HashPassword, so the form
		// carries only their salted md5 hex.
		form.AddField("session_id", CloudSave_UserSession.session_id);
		form.AddField("password", HashPassword(oldPassword));
		form.AddField("new_password", HashPassword(newPassword));
	}
}
