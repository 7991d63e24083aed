/*
 * Sends "load" with the session id. On an OK reply, Run's ReadAnswer stores the save field for
 * GetResultLoadedSave.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the logged-in account's cloud save; "" when the cloud holds none.
/// </summary>
public class CloudSave_ServerCoroutine_LoadGameSave : CloudSave_ServerCoroutine
{
	/// <summary>
	/// Stays empty on failure too, so GetResult tells a failed load apart from an empty cloud save.
	/// </summary>
	private string loadedSave = string.Empty;

	public override CoroutineType GetCoroutineType()
	{
		return CoroutineType.LoadGameSave;
	}

	public string GetResultLoadedSave()
	{
		return loadedSave;
	}

	protected override string Action()
	{
		return "load";
	}

	protected override void AddFields(WWWForm form)
	{
		form.AddField("session_id", CloudSave_UserSession.session_id);
	}

	protected override void ReadAnswer(Dictionary<string, string> answer)
	{
		loadedSave = answer["save"];
	}
}
