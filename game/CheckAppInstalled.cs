/*
 * Checks once on Android whether the package named by bundleID has a launch intent. Start queries
 * the package manager, sets isInstalled, passes this component to resultCallback, and then
 * destroys its own game object. resultCallback must therefore be set before Start runs.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class CheckAppInstalled : MonoBehaviour
{
	public string bundleID;

	public string customParam;

	[NonSerialized]
	[HideInInspector]
	public bool isInstalled;

	[NonSerialized]
	[HideInInspector]
	public ICallable resultCallback;

	public CheckAppInstalled()
	{
		bundleID = string.Empty;
		customParam = string.Empty;
	}

	public virtual void Start()
	{
		isInstalled = false;
		UnityEngine.AndroidJavaObject launchIntent = null;
		// Any exception from the Java calls leaves launchIntent null, so the app counts as not
		// installed.
		try
		{
			UnityEngine.AndroidJavaClass unityPlayer = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
			UnityEngine.AndroidJavaObject activity = unityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
			UnityEngine.AndroidJavaObject packageManager = activity.Call<UnityEngine.AndroidJavaObject>("getPackageManager", new object[0]);
			launchIntent = packageManager.Call<UnityEngine.AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (Exception)
		{
		}
		if (!RuntimeServices.EqualityOperator(launchIntent, null))
		{
			isInstalled = true;
		}
		if (resultCallback != null)
		{
			resultCallback.Call(new object[] { this });
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
