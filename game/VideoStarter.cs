/*
 * Starts a video through AdManager, then deactivates its own GameObject so it stays hidden.
 */
using System;
using UnityEngine;

[Serializable]
public class VideoStarter : MonoBehaviour
{
	public VideoStarter()
	{
	}

	public virtual void StartVideo()
	{
		AdManager.StartVideo();
		gameObject.SetActive(false);
	}

	public virtual void Main()
	{
	}
}
