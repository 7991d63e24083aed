/*
 * Passes only info messages on to a wrapped callback: coroutine start and end events are ignored,
 * and both message overloads forward to the wrapped callback when one was given.
 */
using UnityEngine;

public class CloudSave_CoroutineCallback_InfoOnly : CloudSave_CoroutineCallback
	{
	protected CloudSave_CoroutineCallback baseCallback;

	public CloudSave_CoroutineCallback_InfoOnly(CloudSave_CoroutineCallback _baseCallback)
		{
		baseCallback = _baseCallback;
		}

	public void OnStartCoroutine(CloudSave_ServerCoroutine coroutine)
		{
		}

	public void OnEndCoroutine(CloudSave_ServerCoroutine coroutine)
		{
		}

	public void InfoMessage(string strMsg)
		{
		// A null base callback drops the message.
		if (baseCallback != null)
			baseCallback.InfoMessage(strMsg);
		}

	public void InfoMessage(string strMsg1, string strMsg2)
		{
		if (baseCallback != null)
			baseCallback.InfoMessage(strMsg1, strMsg2);
		}
	}
