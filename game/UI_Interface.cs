/*
 * A gaze cursor for a screen-based menu. While the camera pitch is inside the active bands, the
 * cursor follows in front of the camera, and resting it on a Button-tagged collider fills a timer
 * that sends ExecuteCommand to that object. TransitionTo swaps screens by sending Deactivate to
 * the old one and Activate to the new one.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Interface : MonoBehaviour
{
	public GameObject activeScreen;
	public Transform pCamera;
	public GameObject pCursor;
	public GameObject pCursorInner;
	public float cursorActivateTime = 2.0F;
	public float cursorTopAngle = 60;
	public float cursorBottomAngle = 30;
	private bool cursorActive;
	private GameObject pButton;
	private float fButtonFill;
	public virtual void  Start()
	{
		// Turned into a rate, so the fill reaches 1 after cursorActivateTime seconds; 2 seconds
		// gives 0.5 per second.
		cursorActivateTime = 1 / cursorActivateTime;
		activeScreen.SetActive(true);
		activeScreen.SendMessage("Activate");
	}

	public virtual void  HitButton()
	{
		RaycastHit raycastHit = new RaycastHit();
		// Casts 30 units along the cursor's forward from one unit behind it, so a button right at
		// the cursor is still hit.
		if (Physics.Raycast(pCursor.transform.position - pCursor.transform.forward,pCursor.transform.forward,out raycastHit,30) && raycastHit.transform.tag == "Button")
		{
			if (raycastHit.transform.gameObject == pButton)
			{
				fButtonFill += Time.deltaTime * cursorActivateTime;
			}
			else
			{
				pButton = raycastHit.transform.gameObject;
				fButtonFill = 0;
			}
		}
		else
		{
			fButtonFill = 0;
		}
	}

	public virtual void  Update()
	{
		CheckCursorActivation();
		if (!cursorActive)
		{
			return ;
		}
		HitButton();
		// Resetting the fill makes each full gaze fire the button once.
		if (fButtonFill > 0.99f)
		{
			fButtonFill = 0;
			if (pButton)
			{
				pButton.SendMessage("ExecuteCommand");
			}
		}
	}

	public virtual void  CheckCursorActivation()
	{
		float camPitch = pCamera.eulerAngles.x;
		// eulerAngles.x runs from 0 to 360, with low values looking down and values near 360
		// looking up. With the defaults, pitches 31 to 89 and 271 to 299 turn the cursor on.
		if (camPitch < 90 && camPitch > cursorBottomAngle || camPitch > 270 && camPitch < 360 - cursorTopAngle)
		{
			cursorActive = true;
		}
		else {
			cursorActive = false;
		}

		pCursor.SetActive(cursorActive);
	}

	public virtual void  TransitionTo(GameObject screen)
	{
		if (screen != activeScreen)
		{
			activeScreen.SendMessage("Deactivate");
			activeScreen = screen;
			activeScreen.SetActive(true);
			activeScreen.SendMessage("Activate");
		}
	}

	public virtual void  LateUpdate()
	{
		if (!cursorActive)
		{
			return ;
		}
		pCursor.transform.rotation = pCamera.rotation;
		pCursor.transform.position = pCamera.position + pCamera.forward * 1.2F;
		// The inner cursor grows from 0.01 as the fill rises, which shows progress.
		float scale = 0.01F + fButtonFill;
		pCursorInner.transform.localScale = new Vector3(scale,scale,scale);
	}

}
