using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShowGameCondition : MonoBehaviour
{
	public GameObject showOnlyIfCallbackObject;

	public string showOnlyIfCallbackFunction = string.Empty;

	public string showOnlyIfCallbackParam = string.Empty;

	public bool showOnlyIfKeyboardAvailable;

	public bool notShowIfKeyboardAvailable;

	public float checkDelaySec;

	public bool destroyForAllConditions;

	protected float lastCheckTime;

	protected bool currEnabled = true;

	protected List<BoxCollider> disabledColliders = new List<BoxCollider>();

	protected List<Renderer> disabledRenderers = new List<Renderer>();

	private bool firstCheck = true;

	public virtual void Awake()
	{
		// From Awake, UpdateShow can only destroy the object; showing or hiding waits for the
		// first check in Update.
		if (destroyForAllConditions)
		{
			UpdateShow(true);
		}
	}

	public virtual void Start()
	{
		// The first check waits for the delay: with checkDelaySec 2 and Start at time 5, it runs
		// at time 7.
		lastCheckTime = Time.time + checkDelaySec;
	}

	public virtual void UpdateShow(bool fromAwake)
	{
		ShowGameCondition showGameCondition = this;
		// An unassigned or destroyed callback object counts as passing; the keyboard rules must
		// still hold for the object to show.
		if (!showOnlyIfCallbackObject || CheckShowOnlyIfCallback())
		{
			if (!showOnlyIfKeyboardAvailable || Platform.keyboardAvailable)
			{
				if (!notShowIfKeyboardAvailable || !Platform.keyboardAvailable)
				{
					if (!fromAwake)
					{
						showGameCondition.EnableCollidersAndRenderers(true);
					}
					return;
				}
			}
		}
		if (destroyForAllConditions)
		{
			UnityEngine.Object.Destroy(gameObject);
		}
		else if (!fromAwake)
		{
			showGameCondition.EnableCollidersAndRenderers(false);
		}
	}

	public virtual bool CheckShowOnlyIfCallback()
	{
		GameConditionResult gameConditionResult = new GameConditionResult();
		gameConditionResult.param = showOnlyIfCallbackParam;
		// If no receiver handles the message, the result stays false and the object is treated as
		// hidden.
		gameConditionResult.result = false;
		showOnlyIfCallbackObject.SendMessage(showOnlyIfCallbackFunction, gameConditionResult, SendMessageOptions.DontRequireReceiver);
		return gameConditionResult.result;
	}

	private void EnableCollidersAndRenderers(bool enable)
	{
		BoxCollider boxCollider = null;
		Renderer renderer = null;
		int num = 0;
		// currEnabled starts true, so a first show call changes nothing, and repeated hide calls
		// do not collect the components again.
		if (enable != currEnabled)
		{
			currEnabled = enable;
			if (!enable)
			{
				disabledColliders.Clear();
				Component[] components = GetComponents(typeof(BoxCollider));
				for (int i = 0; i < components.Length; i++)
				{
					boxCollider = (BoxCollider)components[i];
					boxCollider.enabled = false;
					disabledColliders.Add(boxCollider);
				}
				components = GetComponentsInChildren(typeof(BoxCollider), true);
				for (int j = 0; j < components.Length; j++)
				{
					boxCollider = (BoxCollider)components[j];
					boxCollider.enabled = false;
					disabledColliders.Add(boxCollider);
				}
				disabledRenderers.Clear();
				Component[] components2 = GetComponents(typeof(Renderer));
				for (int k = 0; k < components2.Length; k++)
				{
					renderer = (Renderer)components2[k];
					renderer.enabled = false;
					disabledRenderers.Add(renderer);
				}
				components2 = GetComponentsInChildren(typeof(Renderer), true);
				for (int l = 0; l < components2.Length; l++)
				{
					renderer = (Renderer)components2[l];
					renderer.enabled = false;
					disabledRenderers.Add(renderer);
				}
			}
			else
			{
				num = 0;
				while (num < disabledColliders.Count)
				{
					// Components destroyed while hidden test false and are skipped.
					if (disabledColliders[num])
					{
						disabledColliders[num].enabled = true;
					}
					num++;
				}
				disabledColliders.Clear();
				for (num = 0; num < disabledRenderers.Count; num++)
				{
					if (disabledRenderers[num])
					{
						disabledRenderers[num].enabled = true;
					}
				}
				disabledRenderers.Clear();
			}
		}
	}

	public virtual void Update()
	{
		if (firstCheck)
		{
			if (!(Time.time < lastCheckTime))
			{
				UpdateShow(false);
				firstCheck = false;
			}
		}
		else if (showOnlyIfCallbackObject)
		{
			// Later checks run only when a callback object is set, about every 0.2 seconds, so the
			// keyboard rules alone are checked just once.
			if (!(Time.time - lastCheckTime <= 0.2f))
			{
				lastCheckTime = Time.time;
				UpdateShow(false);
			}
		}
	}
}
