/*
 * Sends FoundBox to a soldier-tagged object that enters this trigger.
 */
using UnityEngine;

[System.Serializable]
public class Collectable : MonoBehaviour
{
	public int type;

	public int amount;

	public Collectable()
	{
		type = 1;
		amount = 20;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag != "soldier")
		{
			return;
		}
		// By default SendMessage logs an error if no FoundBox receiver exists.
		other.gameObject.SendMessage("FoundBox");
	}
}
