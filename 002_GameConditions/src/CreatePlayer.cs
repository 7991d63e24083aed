using UnityEngine;

[System.Serializable]
public class CreatePlayer : MonoBehaviour
{
	public CreatePlayer()
	{
	}

	public virtual void Awake()
	{
		// The old player is removed first so only one exists after the spawn.
		GameObject gameObject = GameObject.Find("Player");
		if ((bool)gameObject)
		{
			Destroy(gameObject);
		}
		Object obj = Instantiate(Resources.Load("Player"), Vector3.zero, Quaternion.identity);
		// Renaming keeps the next Find("Player") matching.
		obj.name = "Player";
		// The spawner removes itself once it has run.
		Destroy(this.gameObject);
	}
}
