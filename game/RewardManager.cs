using UnityEngine;

/// <summary>
/// The ammo crate on "RewardBox": SpawnBox drops it on a spot, and the first soldier that comes
/// within reach of it (Soldier.CheckRewardBox) calls Found, which takes it away.
/// </summary>
public class RewardManager : MonoBehaviour
{
	public static bool alive;
	public static Vector3 myPos;
	static RewardManager instance;

	public GameObject box;

	void Awake()
	{
		instance = this;
		alive = false;
		if (box) box.SetActive(false);
	}

	void OnDestroy()
	{
		if (instance == this) alive = false;
	}

	/// <summary>Drops the crate on the spot; false while a crate is already lying there.</summary>
	public bool SpawnBox(GameObject spot)
	{
		if (alive) return false;
		myPos = spot.transform.position;
		transform.position = myPos;
		if (box) box.SetActive(true);
		alive = true;
		return true;
	}

	public static void Found()
	{
		alive = false;
		if (instance && instance.box) instance.box.SetActive(false);
	}
}
