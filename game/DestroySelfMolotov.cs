/*
 * Sets the object's lifetime from saved upgrade keys: 45, 30 or 20 seconds.
 */
using UnityEngine;

[System.Serializable]
public class DestroySelfMolotov : MonoBehaviour
{
	public DestroySelfMolotov()
	{
	}

	public virtual void Start()
	{
		// Upgrade157 is checked first, so it wins when both keys exist.
		if (SaveWrapper.HasKey("Upgrade157"))
		{
			Destroy(gameObject, 45);
		}
		else if (SaveWrapper.HasKey("Upgrade156"))
		{
			Destroy(gameObject, 30);
		}
		else
		{
			Destroy(gameObject, 20);
		}
	}
}
