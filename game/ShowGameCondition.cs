/*
 * Shows or hides a game object based on optional conditions: a message callback on another object
 * that fills in a result, and whether a keyboard is available. After an optional delay, Update
 * runs the check once through UpdateShow. After that it repeats the check every 0.2 seconds, but
 * only when a callback object is set. When the check fails, the object is destroyed, or its box
 * colliders and renderers are disabled and recorded so a later passing check can re-enable exactly
 * those.
 */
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

	/// <summary>
	/// With fromAwake true, UpdateShow can only destroy the object, never toggle components, so
	/// without destroyForAllConditions the first real check waits for Update.
	/// </summary>
	public virtual void Awake()
	{
		if (destroyForAllConditions)
		{
			UpdateShow(true);
		}
	}

	public virtual void Start()
	{
		// Update holds off the first check until this time; with checkDelaySec 0 it runs on the
		// first frame.
		lastCheckTime = Time.time + checkDelaySec;
	}

	/// <summary>
	/// Every set condition must pass, and an unset callback object or a cleared keyboard flag
	/// counts as passing. With both keyboard flags set the check fails on any platform.
	/// </summary>
	public virtual void UpdateShow(bool fromAwake)
	{
		if (!showOnlyIfCallbackObject || CheckShowOnlyIfCallback())
		{
			if (!showOnlyIfKeyboardAvailable || Platform.keyboardAvailable)
			{
				if (!notShowIfKeyboardAvailable || !Platform.keyboardAvailable)
				{
					if (!fromAwake)
					{
						EnableCollidersAndRenderers(true);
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
			EnableCollidersAndRenderers(false);
		}
	}

	/// <summary>
	/// The receiver is expected to set result on the shared object. With no receiver,
	/// DontRequireReceiver avoids an error and result stays false, so the object is hidden.
	/// </summary>
	public virtual bool CheckShowOnlyIfCallback()
	{
		GameConditionResult gameConditionResult = new GameConditionResult();
		gameConditionResult.param = showOnlyIfCallbackParam;
		gameConditionResult.result = false;
		showOnlyIfCallbackObject.SendMessage(showOnlyIfCallbackFunction, gameConditionResult, SendMessageOptions.DontRequireReceiver);
		return gameConditionResult.result;
	}

	private void EnableCollidersAndRenderers(bool enable)
	{
		BoxCollider boxCollider = null;
		Renderer renderer = null;
		int index = 0;
		// An unchanged state means nothing to do, so the lists are not rebuilt on every 0.2 second
		// recheck.
		if (enable != currEnabled)
		{
			currEnabled = enable;
			if (!enable)
			{
				disabledColliders.Clear();
				Component[] colliderComponents = GetComponents(typeof(BoxCollider));
				for (int i = 0; i < colliderComponents.Length; i++)
				{
					boxCollider = (BoxCollider)colliderComponents[i];
					boxCollider.enabled = false;
					disabledColliders.Add(boxCollider);
				}
				// Passing true also reaches inactive children.
				colliderComponents = GetComponentsInChildren(typeof(BoxCollider), true);
				for (int j = 0; j < colliderComponents.Length; j++)
				{
					boxCollider = (BoxCollider)colliderComponents[j];
					boxCollider.enabled = false;
					disabledColliders.Add(boxCollider);
				}
				disabledRenderers.Clear();
				Component[] rendererComponents = GetComponents(typeof(Renderer));
				for (int k = 0; k < rendererComponents.Length; k++)
				{
					renderer = (Renderer)rendererComponents[k];
					renderer.enabled = false;
					disabledRenderers.Add(renderer);
				}
				rendererComponents = GetComponentsInChildren(typeof(Renderer), true);
				for (int l = 0; l < rendererComponents.Length; l++)
				{
					renderer = (Renderer)rendererComponents[l];
					renderer.enabled = false;
					disabledRenderers.Add(renderer);
				}
			}
			else
			{
				index = 0;
				while (index < disabledColliders.Count)
				{
					// Skips entries destroyed since they were disabled.
					if (disabledColliders[index])
					{
						disabledColliders[index].enabled = true;
					}
					index++;
				}
				disabledColliders.Clear();
				for (index = 0; index < disabledRenderers.Count; index++)
				{
					if (disabledRenderers[index])
					{
						disabledRenderers[index].enabled = true;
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
			// Rechecks only once more than 0.2 seconds have passed since the last check.
			if (!(Time.time - lastCheckTime <= 0.2f))
			{
				lastCheckTime = Time.time;
				UpdateShow(false);
			}
		}
	}
}
