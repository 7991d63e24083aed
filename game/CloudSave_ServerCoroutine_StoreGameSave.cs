using UnityEngine;

/// <summary>
/// Uploads a save as the logged-in account's cloud save.
/// </summary>
public class CloudSave_ServerCoroutine_StoreGameSave : CloudSave_ServerCoroutine
{
	private string save = string.Empty;

	public void InitParams(string _save)
	{
		save = _save;
	}

	public override CoroutineType GetCoroutineType()
	{
		return CoroutineType.StoreGameSave;
	}

	protected override string Action()
	{
		return "store";
	}

	protected override void AddFields(WWWForm form)
	{
		form.AddField("session_id", CloudSave_UserSession.session_id);
		form.AddField("save", save);
	}
}
