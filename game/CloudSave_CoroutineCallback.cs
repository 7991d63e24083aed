/// <summary>
/// Receives the progress of a CloudSave_ServerCoroutine: its start, its end and its messages (a
/// translation key or "&lt;ERROR=key#code&gt;").
/// </summary>
public interface CloudSave_CoroutineCallback
{
	void OnStartCoroutine(CloudSave_ServerCoroutine coroutine);
	void OnEndCoroutine(CloudSave_ServerCoroutine coroutine);
	void InfoMessage(string strMsg);
	void InfoMessage(string strMsg1, string strMsg2);
}
