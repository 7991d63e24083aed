/*
 * Drives an autonomous drone that hovers at a fixed height inside a rectangle spanned by
 * "Spot"-tagged objects, seeks targets through the scene's MonsterScript, shoots them and
 * optionally launches rockets. InitDrone must run first to set the height, bounds and home point.
 * Start then waits a second, finds the "Team" object, reads upgrade save keys and raises the init
 * flag that unlocks Update. Each frame Update steers toward the target, attacks within range or
 * flies home when idle, and integrates a damped velocity plus a constant drift. A coroutine
 * periodically swaps the current target for a nearby monster tower.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zalmevel;


public class Drone : MonoBehaviour
{
	public GameObject firePrefab;
	public GameObject rocketPrefab;
	public Transform[] barrel;
	public float range;
	public float damage;
	public float rocketDamage;
	public float speed;
	public float shootDelay;
	private float time;
	private float rocketTime;
	private MonsterScript monsterScript;
	private bool init;
	private float minRange;
	private float maxRange;
	public GameObject pTarget;
	public Vector3 vSpeed;
	public Vector3 vDrift;
	private bool hasRocket;
	private float myVolume;
	public float heigth;
	public Vector2 min;
	public Vector2 max;
	public Vector3 center;
	public Vector3 home;
	public Drone()
	{
		range = 8f;
		damage = 1000f;
		rocketDamage = 1000f;
		speed = 10f;
		shootDelay = 0.5f;
		minRange = 1f;
		maxRange = 10f;
		vSpeed = Vector3.zero;
		vDrift = Vector3.zero;
		myVolume = 1f;
		heigth = 4f;
		min = Vector2.zero;
		max = Vector2.zero;
		center = Vector3.zero;
		home = Vector3.zero;
	}


	public virtual IEnumerator Start()
	{
		AudioSource audio = this.GetComponent<AudioSource>();
		if (audio)
		{
			myVolume = audio.volume;
		}
		// The one-second wait runs before MonsterScript is looked up, and Update stays idle until
		// init is set after it.
		yield return new WaitForSeconds(1f);
		GameObject go = GameObject.Find("Team");
		monsterScript = go.GetComponent<MonsterScript>();
		init = true;
		// Upgrade keys are checked from the highest tier down, so the best owned tier wins; for
		// example, owning only Upgrade211 gives 2000 rocket damage.
		if (SaveWrapper.HasKey("Upgrade210"))
		{
			hasRocket = true;
		}
		if (SaveWrapper.HasKey("Upgrade212"))
		{
			rocketDamage = 3000f;
		}
		else
		{
			if (SaveWrapper.HasKey("Upgrade211"))
			{
				rocketDamage = 2000f;
			}
			else
			{
				rocketDamage = 1000f;
			}
		}
		if (SaveWrapper.HasKey("Upgrade214"))
		{
			damage = 2000f;
		}
		else
		{
			if (SaveWrapper.HasKey("Upgrade213"))
			{
				damage = 1500f;
			}
			else
			{
				damage = 1000f;
			}
		}
		StartCoroutine(FindBetterTarget());
	}

	public virtual void InitDrone(float h)
	{
		heigth = h;
		Vector3 vp = transform.position;
		vp.y = h;
		transform.position = vp;
		CreateBoundaries();
		home = center;
		// Each drone's home point is offset along z by its height, e.g. h = 4 moves home 7 units
		// below the centre in z.
		home.z += (h - 5) * 7;
		// maxRange and minRange are compared against squared distances: range 8 gives 64, and 16
		// means closer than 4 units.
		maxRange = (range * range);
		minRange = 16f;
		time = Time.time;
		// The first rocket cannot launch until 10 seconds after initialisation.
		rocketTime = Time.time + 10;
		transform.Rotate(0f, h * 90f, 0f);
		// The drift is a quarter of the facing direction per second and is added every frame, so
		// the drone keeps sliding until Clamp stops it at the bounds.
		vDrift = transform.forward / 4;
		transform.position = home;
		Vector3 vp2 = transform.position;
		vp2.y = heigth;
		transform.position = vp2;
	}

	/// <summary>
	/// Picks a zombie near the drone, or failing that a monster tower within three ranges of home.
	/// It then starts the shootDelay cooldown, which also gates Fire.
	/// </summary>
	public virtual void FindTarget()
	{
		if (!(time <= Time.time))
		{
			return;
		}
		pTarget = monsterScript.GetZombieInRange(transform.position, range);
		if (!pTarget)
		{
			pTarget = monsterScript.GetNearestMonsterTower(home, range * 3);
		}
		time = Time.time + shootDelay;
	}

	public virtual IEnumerator FindBetterTarget()
	{
		// Every 1.1 seconds, a drone that already has a target switches to any monster tower
		// within range, so towers take priority over zombies.
		for (;;)
		{
			if (pTarget)
			{
				GameObject monster = monsterScript.GetNearestMonsterTower(transform.position, range);
				if (monster)
				{
					pTarget = monster;
				}
			}
			yield return new WaitForSeconds(1.1f);
		}
	}

	public virtual void MoveToTarget(Vector3 v)
	{
		// Only the direction of v matters: the drone always accelerates at speed units per second
		// squared, whatever the distance.
		vSpeed += Vector3.Normalize(v) * speed * Time.deltaTime;
	}

	public virtual void Fire()
	{
		if (!(time <= Time.time))
		{
			return;
		}
		AudioSource fireAudio = this.GetComponent<AudioSource>();
		fireAudio.volume = (myVolume * MUI_data.GetFloat(1));
		if (MUI_data.Get(1))
		{
			fireAudio.Play();
		}
		// Hit receives the drone's ground position in x and z and the damage in w.
		pTarget.SendMessage("Hit", new Vector4(transform.position.x, 0f, transform.position.z, damage));
		for (int i = 0; i < barrel.Length; i++)
		{
			GameObject go = Instantiate<GameObject>(firePrefab, barrel[i].position, barrel[i].rotation);
			go.transform.parent = transform;
		}
		// After the target is cleared, the FindTarget call that Update makes next in the same
		// frame still passes the time check, picks a new target and restarts the cooldown.
		pTarget = null;
	}

	public virtual void FireRocket()
	{
		// Rockets share the current target and then go on a 7-second cooldown.
		if (hasRocket && !(rocketTime >= Time.time))
		{
			rocketTime = Time.time + 7;
			GameObject go = Instantiate<GameObject>(rocketPrefab, barrel[0].position, barrel[0].rotation);
			if (go)
			{
				Missile missile = go.GetComponent<Missile>();
				missile.SetData(pTarget.transform.position + Vector3.up, monsterScript, rocketDamage);
			}
		}
	}

	public virtual void Update()
	{
		if (!init)
		{
			return;
		}
		if (pTarget)
		{
			Vector3 vec = pTarget.transform.position - transform.position;
			vec.y = 0;
			// The projection onto the drone's right axis gives the turn direction, capped at 3
			// degrees per frame.
			float r = Mathf.Clamp(Vector3.Dot(transform.right, vec), -3f, 3f);
			transform.Rotate(0f, r, 0f);
			float d = vec.sqrMagnitude;
			if (d <= maxRange)
			{
				// FireRocket runs before Fire because Fire clears pTarget.
				FireRocket();
				Fire();
				FindTarget();
				// Inside the minimum distance the drone backs away, holding roughly between 4 and
				// 8 units.
				if (!(d >= minRange))
				{
					MoveToTarget(-(vec));
				}
			}
			else
			{
				MoveToTarget(vec);
			}
		}
		else
		{
			FindTarget();
			if (pTarget == null)
			{
				MoveToTarget(home - transform.position);
			}
		}
		// This damps velocity by its own fraction per second, so it decays toward zero without
		// acceleration.
		vSpeed -= vSpeed * Time.deltaTime;
		transform.position = transform.position + (vSpeed + vDrift) * Time.deltaTime;
		Clamp();
		Vector3 vp = transform.position;
		vp.y = heigth;
		transform.position = vp;
	}

	/// <summary>
	/// Builds the XZ bounding rectangle of all "Spot" objects, storing z in the y components of min
	/// and max.
	/// </summary>
	public virtual void CreateBoundaries()
	{
		GameObject[] marks = GameObject.FindGameObjectsWithTag("Spot");
		Vector3 vecMark = marks[0].transform.position;
		min.x = vecMark.x;
		max.x = vecMark.x;
		min.y = vecMark.z;
		max.y = vecMark.z;
		for (int i = 0; i < marks.Length; i++)
		{
			vecMark = marks[i].transform.position;
			if (!(vecMark.x >= min.x))
			{
				min.x = vecMark.x;
			}
			if (!(vecMark.x <= max.x))
			{
				max.x = vecMark.x;
			}
			if (!(vecMark.z >= min.y))
			{
				min.y = vecMark.z;
			}
			if (!(vecMark.z <= max.y))
			{
				max.y = vecMark.z;
			}
		}
		// A rectangle shallower than 10 in z is widened by 5 on each side, e.g. z from 0 to 4
		// becomes -5 to 9.
		if (!(max.y - min.y >= 10))
		{
			min.y -= 5;
			max.y += 5;
		}
		center = new Vector3((min.x + max.x) / 2, 0f, (min.y + max.y) / 2);
	}

	public virtual void Clamp()
	{
		Vector3 vp = transform.position;
		vp.x = Mathf.Clamp(transform.position.x, min.x, max.x);
		transform.position = vp;
		Vector3 vp2 = transform.position;
		vp2.z = Mathf.Clamp(transform.position.z, min.y, max.y);
		transform.position = vp2;
	}
}
