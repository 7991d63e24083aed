/*
 * Periodically spawns zombies, ravens and zombie dogs at random points inside this object's
 * footprint. Idle polls every half second and acts on whichever of three deadlines has passed;
 * every spawn needs amount above zero, room in MonsterScript and a non-empty team. Only zombie
 * spawns use up amount, and Start sets it to zero, so nothing appears until it is raised.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Spawner : MonoBehaviour {

	private float timeMin = 3.0f;
	private float timeMax = 5.0f;
	
	public int amount;
	public int birdsAmount;
	public int dogsAmount;
	
	private TeamManager team;
	private int time = 0;
	private int timeBird = 0;
	private int timeDog = 0;
	
	private SpawnerData spawnerData;
	private MonsterScript monsterScript;
	private float dx;
	private float dz;
	
	private GameObject birdPrefab;
	private GameObject dogPrefab;
	
	// Use this for initialization
	public virtual void Start () {
		birdPrefab = Resources.Load("Raven") as GameObject;
		dogPrefab = Resources.Load("ZombieDog") as GameObject;
		amount = 0;
		birdsAmount = 0;
		(GetComponent(typeof(MeshRenderer)) as MeshRenderer).enabled = false;
		GameObject go = GameObject.Find("Team");
		team = go.GetComponent(typeof(TeamManager)) as TeamManager;
		monsterScript = go.GetComponent(typeof(MonsterScript)) as MonsterScript;
		go = GameObject.Find("Player/Scripts");
		spawnerData = go.GetComponent(typeof(SpawnerData)) as SpawnerData;
		// Half the scale on x and z, so offsets in [-dx, dx] and [-dz, dz] stay inside the hidden
		// box.
		dx = this.transform.localScale.x / 2;
		dz = this.transform.localScale.z / 2;
		ResetTime();
		// Integer Random.Range excludes its maximum, so the first raven is due 10 to 49 seconds
		// in.
		timeBird = (int)(Time.time + Random.Range(10, 50));
		timeDog = (int)(Time.time + Random.Range(5, 10));
		StartCoroutine(Idle());
	}
	
	public virtual void ResetTime() {
		// Deadlines are truncated to whole seconds: at 12.7 s with a roll of 3.6 the next zombie
		// is due at 16.
		time = (int)(Time.time + Random.Range(timeMin, timeMax));
	}
	
	public virtual IEnumerator Spawn() {
		if(amount > 0 && monsterScript.CanAddMonster() && team.Count() > 0) {
			spawnerData.SpawnZombie(transform.position + new Vector3(Random.Range(-dx, dx), 0, Random.Range(-dz, dz)));
		    ResetTime();
		    yield return null;
		    amount--;
		}
		else
			ResetTime();
	}
	
	public virtual void SpawnBird() {
		if(amount > 0 && birdsAmount > 0 && monsterScript.CanAddBird() && team.Count() > 0) {
			Vector3 pos = transform.position + new Vector3(Random.Range(-dx, dx), 4, Random.Range(-dz, dz));
			Object.Instantiate(birdPrefab, pos, Quaternion.identity);
	    }
		// The deadline moves on whether or not a raven spawned, so a blocked spawn is retried 10
		// to 19 seconds later.
		timeBird = (int)(Time.time + Random.Range(10, 20));
	}
	
	public virtual void SpawnDog() {
		if(amount > 0 && dogsAmount > 0 && monsterScript.CanAddDog() && team.Count() > 0) {
			Vector3 pos = transform.position + new Vector3(Random.Range(-dx, dx), 0, Random.Range(-dz, dz));
			Object.Instantiate(dogPrefab, pos, Quaternion.identity);
	    }
		timeDog = (int)(Time.time + Random.Range(6, 15));
	}
	
	public virtual IEnumerator Idle() {
		while(true) {
			if(Time.time > time)
				StartCoroutine(Spawn());
			if(Time.time > timeBird)
				SpawnBird();
			if(Time.time > timeDog)
				SpawnDog();
			yield return new WaitForSeconds(0.5f);
		}
	}
}
