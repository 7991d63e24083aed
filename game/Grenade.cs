/*
 * Flies a thrown explosive along a sine arc to a target point and then explodes, applying area
 * damage, burning or freezing through MonsterScript. Awake sets the base damage from the
 * upgradeable type, after which SetLevel or SetDamage may override it. SetTarget or SetTargetGO
 * starts the flight, and Update moves the object until the flight time elapses, then Bum spawns
 * the effects and destroys it.
 */
using System;
using UnityEngine;
using Zalmevel;


public class Grenade : MonoBehaviour
{
	private float damage;
	public float damageRange;
	public float speed;
	public GameObject explPrefab;
	public GameObject sfxPrefab;
	public int upgradeable;
	public float explOffset;
	public bool setFire;
	public bool setFreeze;
	public int rotate;
	private bool fly;
	private Vector3 endPos;
	private Vector3 startPos;
	private Vector3 velocity;
	private float time;
	private float flyTime;
	private float height;
	private MonsterScript monsterScript;
	private int level;
	private GameObject targetGO;
	public Grenade()
	{
		damage = 100f;
		damageRange = 10f;
		speed = 7f;
		endPos = Vector3.zero;
		startPos = Vector3.zero;
		velocity = Vector3.zero;
	}

	public virtual void Awake()
	{
		damage = GetDamage(this.upgradeable);
	}

	/// <summary>
	/// Scales the base damage by 25% per level and by Commander.ExplMul, truncating to int; for
	/// example, type 1 with no upgrades at level 2 gives 200 × 1.5 = 300 before that multiplier.
	/// </summary>
	public static int GetDamage(int type, int lev)
	{
		return (int)(GetDamage(type) * (1f + lev * 0.25f) * Commander.ExplMul());
	}

	/// <summary>
	/// Checks upgrade keys from the highest tier down. Type 1 ranges from 200 to 2000 and type 2
	/// from 300 to 3000. Type 3 is 30, type 5 ranges from 500 to 2000, and type 4 or any other
	/// value gives 10.
	/// </summary>
	public static int GetDamage(int type)
	{
		return type != 1 ? type != 2 ? type != 3 ? type != 4 ? type != 5 ? 10 : (!SaveWrapper.HasKey("Upgrade50") ? (!SaveWrapper.HasKey("Upgrade49") ? (!SaveWrapper.HasKey("Upgrade48") ? 500 : 1000) : 1500) : 2000) : 10 : 30 : (!SaveWrapper.HasKey("Upgrade160") ? (!SaveWrapper.HasKey("Upgrade124") ? (!SaveWrapper.HasKey("Upgrade123") ? (!SaveWrapper.HasKey("Upgrade122") ? (!SaveWrapper.HasKey("Upgrade121") ? 300 : 500) : 800) : 1300) : 2000) : 3000) : (!SaveWrapper.HasKey("Upgrade159") ? (!SaveWrapper.HasKey("Upgrade37") ? (!SaveWrapper.HasKey("Upgrade36") ? (!SaveWrapper.HasKey("Upgrade34") ? (!SaveWrapper.HasKey("Upgrade33") ? 200 : 300) : 400) : 700) : 1200) : 2000);
	}

	public virtual void SetLevel(int i)
	{
		level = i;
		damage = GetDamage(upgradeable, level);
	}

	public virtual void SetTarget(Vector3 target)
	{
		endPos = target;
		startPos = transform.position;
		fly = true;
		float dist = Vector3.Distance(startPos, endPos);
		// The peak height and flight time both follow distance, e.g. distance 12 at speed 7 gives
		// a peak of 2 and about 1.71 seconds.
		height = dist / 6;
		flyTime = dist / speed;
		time = 0;
		velocity = Vector3.Normalize(endPos - startPos) * speed;
		// Velocity is kept horizontal so Update can add the vertical arc separately.
		velocity.y = 0;
	}

	public virtual void SetTargetGO(GameObject go)
	{
		targetGO = go;
		SetTarget(go.transform.position);
	}

	public virtual void SetDamage(float d)
	{
		damage = d;
	}

	public virtual void SetMonsterScript(MonsterScript imonsterScript)
	{
		monsterScript = imonsterScript;
	}

	public virtual void Bum()
	{
		// The visuals appear at the end point, lifted by explOffset.
		Vector3 posEnd = endPos;
		posEnd.y = 0.2f + explOffset;
		if (explPrefab)
		{
			Instantiate<GameObject>(explPrefab, posEnd, Quaternion.identity);
		}
		if (sfxPrefab && MUI_data.Get(1))
		{
			GameObject go = Instantiate<GameObject>(sfxPrefab, posEnd, Quaternion.identity);
			UnityEngine.Object.Destroy(go, 4f);
		}
		// The area effect centres on the grenade's current position flattened to the ground, not
		// on endPos.
		Vector3 pos = transform.position;
		pos.y = 0;
		if (monsterScript)
		{
			// Freeze replaces the damage hit, while fire adds burning on top of it.
			if (setFreeze)
			{
				monsterScript.FreezeMonster(pos, damageRange, damage);
			}
			else
			{
				if (setFire)
				{
					monsterScript.SetFireMonster(pos, damageRange, damage);
				}
				monsterScript.HitMonster(pos, damageRange, new Vector4(pos.x, 0f, pos.z, -damage));
			}
		}
		if (targetGO)
		{
			targetGO.SendMessage("Hit", new Vector4(0f, 0f, 0f, damage));
		}
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Update()
	{
		if (!fly)
		{
			return;
		}
		time += Time.deltaTime;
		if (time <= flyTime)
		{
			transform.position = startPos + velocity * time;
			Vector3 vp = transform.position;
			// The sine term rises to the peak at mid-flight and returns to the starting height
			// when time reaches flyTime.
			vp.y = startPos.y + Mathf.Sin(3.14f * time / flyTime) * height;
			transform.position = vp;
			// A rotate value below 1 keeps the grenade facing the target; otherwise it tumbles at
			// rotate degrees per second about its x axis.
			if (rotate < 1)
			{
				transform.LookAt(endPos);
			}
			else
			{
				transform.Rotate(-Time.deltaTime * rotate, 0f, 0f);
			}
		}
		else
		{
			Bum();
		}
	}
}
