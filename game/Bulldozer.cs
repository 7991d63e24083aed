using UnityEngine;
using System.Collections;

/// <summary>
/// A bulldozer parked on the map (tag "Bulldozer"). Once bought (ActivateBulldozer), each Go drives
/// it forward along its lane and back home, hurting the monsters in front of its blade through
/// MonsterScript.HitMonsterByBulldozer.
/// </summary>
public class Bulldozer : MonoBehaviour
{
	public bool isActivated = false;
	public float distance = 30;
	public float speed = 5;
	public float range = 3;
	/// <summary>Damage per second to every monster in front of the blade.</summary>
	public float damage = 400;

	MonsterScript monsterScript;
	bool driving;

	void Start()
	{
		monsterScript = (MonsterScript) GameObject.Find("Team").GetComponent(typeof(MonsterScript));
	}

	public void ActivateBulldozer()
	{
		isActivated = true;
	}

	public void Go()
	{
		if (driving) return;
		StartCoroutine(Drive());
	}

	IEnumerator Drive()
	{
		driving = true;
		Vector3 home = transform.position;
		Vector3 dir = transform.forward;
		// Out along the lane with the blade down, then back in reverse.
		for (float d = 0; d < distance; d += speed * Time.deltaTime)
		{
			transform.position = home + dir * d;
			monsterScript.HitMonsterByBulldozer(transform.position + dir * range, range, damage * Time.deltaTime);
			yield return null;
		}
		for (float d = distance; d > 0; d -= speed * Time.deltaTime)
		{
			transform.position = home + dir * d;
			yield return null;
		}
		transform.position = home;
		driving = false;
	}
}
