using UnityEngine;

/// <summary>
/// Asks the server to mail a new password to the account's address.
/// </summary>
public class CloudSave_ServerCoroutine_SendResetPassword : CloudSave_ServerCoroutine
{
	private string email = string.Empty;

	public void InitParams(string _email)
	{
		email = _email;
	}

	public override CoroutineType GetCoroutineType()
	{
		return CoroutineType.SendResetPassword;
	}

	protected override string Action()
	{
		return "reset_password";
	}

	protected override void AddFields(WWWForm form)
	{
		form.AddField("email", email);
	}
}
