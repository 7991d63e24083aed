using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The monsters' own script, on the zombie, "ZombieDog" and "Raven" prefabs. It registers with
/// MonsterScript, walks to the nearest member and hurts the team through TeamManager.Hit; it takes
/// what the weapons send (Hit, HitFreeze, SetFire, HitAcid, GetUpHit, HitByBulldozer, Feed) and at
/// zero HP leaves the registry and pays the kill reward. Its name tells the weapons what it is:
/// "b" a boss, "c" a crawler, "f" frozen.
/// </summary>
[System.Serializable]
public class Zombie : MonoBehaviour
{
	public enum Kind { Zombie, Dog, Bird }
	public Kind kind;
	public bool boss;
	public bool crawler;
	/// <summary>HP is MissionManager.GetZombieHP() times this.</summary>
	public float hpMul = 1;
	public float speed = 1.5f;
	public float attackRange = 1.5f;
	public int damage = 10;
	public float attackDelay = 1;
	/// <summary>Birds fly at this height.</summary>
	public float flyHeight = 4;
	/// <summary>Acid burns this much a second for acidTime after a pool touched it, at half speed.</summary>
	public float acidDamage = 10;
	public float acidTime = 2;
	public float fireTime = 3;
	/// <summary>A tesla bolt stuns for this long.</summary>
	public float stunTime = 0.5f;

	public float hp;
	public bool dead;
	string baseName;
	float frozenUntil, fireUntil, fireDamage, acidUntil, feedUntil, stunUntil, nextAttack, nextTarget;
	GameObject target;
	NavMeshAgent agent;
	GetRandomTexture look;
	TeamManager team;
	MonsterScript monsters;

	public virtual void Start()
	{
		team = TeamManager.instance;
		monsters = MonsterScript.instance;
		agent = GetComponent<NavMeshAgent>();
		look = GetComponentInChildren<GetRandomTexture>();
		hp = MissionManager.GetZombieHP() * hpMul;
		baseName = boss ? "b" : crawler ? "c" : kind.ToString();
		name = baseName;
		if(kind == Kind.Bird) monsters.AddBird(gameObject);
		else if(kind == Kind.Dog) monsters.AddDog(gameObject);
		else monsters.AddMonster(gameObject);
		if(agent) agent.speed = speed;
	}

	public virtual void Update()
	{
		if(dead) return;
		float t = Time.time;
		if(frozenUntil > 0 && t >= frozenUntil)
		{
			frozenUntil = 0;
			name = baseName;
			if(look) look.UnFreeze();
		}
		if(t < fireUntil) Damage(fireDamage * Time.deltaTime);
		if(t < acidUntil) Damage(acidDamage * Time.deltaTime);
		if(dead) return;
		bool still = t < frozenUntil || t < feedUntil || t < stunUntil;
		if(agent) agent.isStopped = still;
		if(still) return;

		if(t >= nextTarget)
		{
			target = team.GetNearestMemeber(transform.position);
			nextTarget = t + 0.5f;
		}
		if(!target) return;
		Vector3 to = target.transform.position - transform.position;
		to.y = 0;
		if(to.magnitude > attackRange)
		{
			float v = t < acidUntil ? speed / 2 : speed;
			if(agent)
			{
				agent.speed = v;
				agent.SetDestination(target.transform.position);
			}
			else
			{
				Vector3 p = Vector3.MoveTowards(transform.position, target.transform.position, v * Time.deltaTime);
				if(kind == Kind.Bird) p.y = flyHeight;
				transform.position = p;
			}
		}
		else if(t >= nextAttack)
		{
			nextAttack = t + attackDelay;
			if(agent) agent.isStopped = true;
			team.Hit(new Vector3(transform.position.x, target.transform.position.y, transform.position.z), attackRange + 0.5f, damage);
			Voice();
		}
	}

	/// <summary>Damage in w; a negative w is an explosion at (x, z), whose kill pays double ("tCashx2").</summary>
	public virtual void Hit(Vector4 d)
	{
		Damage(Mathf.Abs(d.w), d.w < 0 ? 2 : 1);
	}

	public virtual void HitFreeze(float time)
	{
		if(dead) return;
		frozenUntil = Mathf.Max(frozenUntil, Time.time + time);
		name = "f";
		if(look) look.Freeze();
	}

	public virtual void SetFire(float dmg)
	{
		fireDamage = dmg;
		fireUntil = Time.time + fireTime;
	}

	public virtual void HitAcid()
	{
		acidUntil = Time.time + acidTime;
	}

	/// <summary>A tesla bolt from (x, z): damage w, and a short stun.</summary>
	public virtual void GetUpHit(Vector4 d)
	{
		stunUntil = Time.time + stunTime;
		Damage(d.w);
	}

	public virtual void HitByBulldozer(Vector4 d)
	{
		Damage(d.w);
	}

	/// <summary>Baited: it stops to eat for the given time.</summary>
	public virtual void Feed(float time)
	{
		feedUntil = Time.time + time;
	}

	/// <summary>At zero HP it dies and pays its kill reward the given number of times.</summary>
	public virtual void Damage(float d, int rewards = 1)
	{
		if(dead) return;
		hp -= d;
		if(hp > 0) return;
		dead = true;
		if(kind == Kind.Bird) monsters.RemoveBird(gameObject);
		else if(kind == Kind.Dog) monsters.RemoveDog(gameObject);
		else monsters.Remove(gameObject);
		for(int i = 0; i < rewards; i++)
		{
			if(boss) team.AddCashZombieBoss();
			else team.AddCashZombie();
		}
		Voice();
		Destroy(gameObject);
	}

	/// <summary>Asks zombieSFX for a voice from here; a boss's request is not turned into a common one.</summary>
	void Voice()
	{
		zombieSFX.play = true;
		zombieSFX.playPos = transform.position;
		if(boss) zombieSFX.boss = true;
	}
}
