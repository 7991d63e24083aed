/*
 * Removes this popup at start if the UsedCloudStorage preference exists, or when Close is called.
 */
using System;
using UnityEngine;

[Serializable]
public class PopUpCloud : MonoBehaviour
{
	public virtual void  Start()
	{
		if (PlayerPrefs.HasKey("UsedCloudStorage"))
		{
			Destroy(gameObject);
		}
	}

	public virtual void  Close()
	{
		Destroy(gameObject);
	}

}
