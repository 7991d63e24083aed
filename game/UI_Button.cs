/*
 * A menu button driven by ExecuteCommand, which UI_Interface sends to a Button-tagged object once
 * the gaze fill completes. The button either loads a scene, or asks for a screen transition and
 * sends command to commandObject with at most one parameter, then updates its checkbox and radio
 * group.
 */
using System;
using UnityEngine;

[Serializable]
public partial class UI_Button : MonoBehaviour
{
	public GameObject transitionScreen;
	public GameObject commandObject;
	public String command = "execute";
	public bool paramTypeInt = false;
	public bool paramTypeFloat = false;
	public bool paramTypeString = false;
	public bool paramTypeObject = false;
	public int paramInt = 0;
	public float paramFloat = 0;
	public String paramString = String.Empty;
	public GameObject paramObject = null;
	public GameObject[] radioButtons;
	public GameObject checkbox;
	public bool checkboxOn = false;
	public bool loadScene = false;
	public int sceneNum;
	private GameObject UI_interface;
	public virtual void  Start()
	{
		// Expects the interface object two parents up, since TransitionTo is sent there.
		UI_interface = transform.parent.parent.gameObject;
		if (checkbox)
		{
			if (checkboxOn)
			{
				CheckboxOn();
			}
			else
			{
				CheckboxOff();
			}
		}
	}

	public virtual void  ExecuteCommand()
	{
		// A scene load returns before any other action runs.
		if (loadScene)
		{
			Application.LoadLevel(sceneNum);
			return ;
		}
		if (transitionScreen)
		{
			UI_interface.SendMessage("TransitionTo",transitionScreen);
		}
		if (!commandObject)
		{
			return ;
		}
		// The flags are checked in the order int, float, string, object, so only the first true
		// one chooses the parameter. If none is set, command is sent with no argument.
		if (paramTypeInt)
		{
			commandObject.SendMessage(command,paramInt);
		}
		else
		{
			if (paramTypeFloat)
			{
				commandObject.SendMessage(command,paramFloat);
			}
			else
			{
				if (paramTypeString)
				{
					commandObject.SendMessage(command,paramString);
				}
				else
				{
					if (paramTypeObject)
					{
						commandObject.SendMessage(command,paramObject);
					}
					else
					{
						commandObject.SendMessage(command);
					}
				}
			}
		}
		// The checkbox and radio updates run only when commandObject is set, because the earlier
		// return skips them.
		if (checkbox)
		{
			CheckboxOn();
		}
		if (radioButtons.Length > 0)
		{
			for (int i = 0; i < radioButtons.Length; i++)
			{
				// Every radio peer is sent CheckboxOff after this button has called CheckboxOn.
				radioButtons[i].SendMessage("CheckboxOff");
			}
		}
	}

	public virtual void  Update()
	{
	}

}
