/*
 * If Platform.amazon is true in Awake, the whole object is disabled and destroyed; otherwise only
 * this component removes itself.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyOnAmazon : MonoBehaviour
{
	public virtual void Awake()
	{
		if (Platform.amazon)
		{
			gameObject.SetActive(false);
			UnityEngine.Object.Destroy(gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(this);
		}
	}

	public virtual void Main()
	{
	}
}
