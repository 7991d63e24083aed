/*
 * A modal dialog placed under a parent object. Start caches the child text meshes and the OK
 * button and then hides the dialog, so Setup must come after Start. Setup hides the regular
 * buttons, moves the parent to x 0, y 50, fills in the texts and sets the OK button's click
 * target. Hide, which the back key also starts, fades the parent out and back in, then restores
 * the buttons and the position saved by SafeCameraPos.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogWindow : MonoBehaviour
{
	public GameObject buttons;

	private Button button;

	private TextMesh textMesh;

	private TextMesh textDMesh;

	private Vector3 startPos;

	public virtual void Start()
	{
		button = (Button)transform.Find("ButtonOK").GetComponent(typeof(Button));
		textMesh = (TextMesh)transform.Find("Text").GetComponent(typeof(TextMesh));
		textDMesh = (TextMesh)transform.Find("TextD").GetComponent(typeof(TextMesh));
		buttons.SetActive(true);
		gameObject.SetActive(false);
	}

	public virtual void SafeCameraPos()
	{
		startPos = transform.parent.position;
	}

	public virtual void Setup(string text, string textD, string buttonText, GameObject buttonGO, string fun, int param)
	{
		buttons.SetActive(false);
		Vector3 position = transform.parent.position;
		position.x = 0f;
		transform.parent.position = position;
		position = transform.parent.position;
		position.y = 50f;
		transform.parent.position = position;
		textMesh.text = text;
		textDMesh.text = textD;
		button.gameObject.SetActive(true);
		button.SetText(buttonText);
		button.SetParentFunParam(buttonGO, fun, param);
	}

	public virtual void DisableStart()
	{
		button.gameObject.SetActive(false);
	}

	public virtual IEnumerator Hide()
	{
		// Blocks clicks on every Button while the fade runs.
		Button.Lock();
		transform.parent.gameObject.SendMessage("FadeOut", 0.3f);
		yield return new WaitForSeconds(0.3f);
		transform.parent.gameObject.SendMessage("FadeIn", 0.3f);
		Button.Unlock();
		buttons.SetActive(true);
		gameObject.SetActive(false);
		// startPos is whatever SafeCameraPos last stored, or the zero vector if it was never
		// called.
		transform.parent.position = startPos;
		yield break;
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(MUI_Input.backKeyCode))
		{
			StartCoroutine(Hide());
		}
	}

	public virtual void Main()
	{
	}
}
