using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Base for CloudSave screens; it receives server coroutine callbacks and shows translated messages
/// in messageField.
/// </summary>
public class CloudSave_Screen : MonoBehaviour, CloudSave_CoroutineCallback
	{
	public TextMesh messageField;

	// Use this for initialization
	void Start()
		{
		// Texts are translated once at Start, so labels added or changed afterwards stay
		// untranslated.
		TranslateScreenTexts();
		}

	public virtual void ActivateScreen()
		{
		}

	public virtual void DeactivateScreen()
		{
		}

	public virtual void OnStartCoroutine(CloudSave_ServerCoroutine coroutine)
		{
		}

	public virtual void OnEndCoroutine(CloudSave_ServerCoroutine coroutine)
		{
		}

	/// <summary>
	/// A missing messageField quietly ignores the message.
	/// </summary>
	public virtual void InfoMessage(string strMsg)
		{
		if (messageField != null)
			messageField.text = TranslateTextWithErrorParse(strMsg);
		}

	public virtual void InfoMessage(string strMsg1, string strMsg2)
		{
		if (messageField != null)
			messageField.text = TranslateTextWithErrorParse(strMsg1) + " " + TranslateTextWithErrorParse(strMsg2);
		}

	protected string TranslateText(string msg)
		{
		// Requires CloudSave_GameInterface.instance to be set; with no interface in the scene this
		// throws.
		return CloudSave_GameInterface.instance.TranslateText(msg);
		}

	/// <summary>
	/// Strips an "&lt;ERROR=...&gt;" wrapper, translates the part before '#', then appends the part
	/// after it. For example, "&lt;ERROR=e12#404&gt;" becomes the translation of "e12" followed by
	/// " 404". An unclosed wrapper is left as is.
	/// </summary>
	public static string TranslateTextWithErrorParse(string msg)
		{
		string strMsg = msg;
		string strErrorStart = "<ERROR=";
		int errorPos = strMsg.IndexOf(strErrorStart);
		int errorEndPos;
		if (errorPos >= 0)
			{
			errorEndPos = strMsg.IndexOf('>', errorPos);
			if (errorEndPos >= 0)
				strMsg = strMsg.Substring(errorPos + strErrorStart.Length, errorEndPos - (errorPos + strErrorStart.Length));
			}

		string strNumber = string.Empty;
		// Only the first '#' splits the message; everything after it is kept untranslated,
		// including any further '#'.
		int hashPos = strMsg.IndexOf('#');
		if (hashPos >= 0)
			{
			strNumber = strMsg.Substring(hashPos+1);
			strMsg = strMsg.Substring(0, hashPos);
			}

		strMsg = CloudSave_GameInterface.instance.TranslateText(strMsg);

		if (strNumber.Length > 0)
			strMsg += " " + strNumber;

		return strMsg;
		}

	/// <summary>
	/// Find all texts starting with "t" and replace them by texts given by interface.
	/// </summary>
	protected void TranslateScreenTexts()
		{
		Text textObj;
		// The true argument includes inactive children, so screens that are hidden at Start are
		// still translated.
		Component[] texts = gameObject.GetComponentsInChildren<Text>(true); // include inactive gameobjects
		foreach (Component t in texts)
			{
			textObj = (Text)t;
			// Only texts starting with lowercase 't' count as translation keys; empty texts are
			// skipped before indexing.
			if (textObj.text.Length > 0 && textObj.text[0] == 't') // text should start with "t" and then numbers. Text ids "t:" cannot be used at it is now, colon char at beginning (results in error) is not allowed at the spot in game settings.
				textObj.text = TranslateText(textObj.text);
			}
		}
	}
