using UnityEngine;

/// <summary>
/// A rocket or launcher grenade. SetData gives where it lands, the monster registry and the damage;
/// it flies straight there and explodes, hurting every monster within damageRange.
/// </summary>
public class Missile : MonoBehaviour
{
	public float speed = 25;
	public float damageRange = 3;

	Vector3 target;
	MonsterScript monsterScript;
	float damage;
	bool fly;

	public void SetData(Vector3 t, MonsterScript ms, float d)
	{
		target = t;
		monsterScript = ms;
		damage = d;
		fly = true;
		transform.LookAt(t);
	}

	void Update()
	{
		if (!fly) return;
		Vector3 way = target - transform.position;
		float step = speed * Time.deltaTime;
		if (way.magnitude > step)
		{
			transform.position += way.normalized * step;
			return;
		}
		transform.position = target;
		fly = false;
		if (monsterScript) monsterScript.HitMonster(target, damageRange, new Vector4(target.x, 0, target.z, -damage));
		Destroy(gameObject);
	}
}
