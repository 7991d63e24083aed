/*
 * Shows a connection check on the object's TextMesh. Start runs a coroutine that first displays
 * the target url, downloads it through the secure-protocol URL helper, and then replaces the
 * display with the response text.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ConnectionTest : UnityEngine.MonoBehaviour
{
	public string url;

	public ConnectionTest()
	{
	}

	public virtual void Start()
	{
		StartCoroutine(GetText());
	}

	public virtual IEnumerator GetText()
	{
		TextMesh textMesh = (TextMesh) GetComponent(typeof(TextMesh));
		textMesh.text = RuntimeServices.op_Addition("Connecting to: ", url);
		WWW www = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol(url));
		yield return www;
		textMesh.text = www.text;
	}

	public virtual void Main()
	{
	}
}
