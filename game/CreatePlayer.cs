/*
 * Replaces any object named Player with a fresh instance of the Player resource at the origin,
 * then destroys its own object.
 */
using UnityEngine;

[System.Serializable]
public class CreatePlayer : MonoBehaviour
{
	public CreatePlayer()
	{
	}

	public virtual void Awake()
	{
		GameObject oldPlayer = GameObject.Find("Player");
		if ((bool)oldPlayer)
		{
			Destroy(oldPlayer);
		}
		Object player = Instantiate(Resources.Load("Player"), Vector3.zero, Quaternion.identity);
		// Renaming removes the "(Clone)" suffix, so later Find("Player") calls match this
		// instance.
		player.name = "Player";
		Destroy(this.gameObject);
	}
}
