/*
 * Spawns random createThis prefabs on a 10-unit-wide strip centred on this object's x. One spawns
 * each time CD runs out, after an initial 1 second and then every 0.2 seconds. Each press of space
 * adds ten copies of one random prefab, spread up to 13 units ahead in world z.
 */
using System;
using UnityEngine;

[Serializable]
public class ZombieCreator : MonoBehaviour
{
	/// <summary>
	/// Counts down every frame, and each timed spawn resets it to 0.2, so an inspector value only
	/// delays the first spawn.
	/// </summary>
	public float CD = 1F;
	public GameObject[] createThis;
	public float rndNr = 0F;
	public virtual void  Update()
	{
		CD -= Time.deltaTime;
		if (CD < 0)
		{
			// Ceil of value times Length, minus 1, gives the index. With 4 prefabs, a value of 0.6
			// gives ceil(2.4) = 3, then index 2.
			rndNr = Mathf.Ceil(UnityEngine.Random.value * createThis.Length);
			rndNr -= 1;
			// x gets -5 plus up to 10, so the spawn lands within 5 units either side; y and z are
			// kept as they are.
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z),transform.rotation);
			CD = 0.2F;
		}
		if (Input.GetKeyDown("space"))
		{
			// Only one prefab is picked per key press, so all ten copies below are the same kind.
			rndNr = Mathf.Ceil(UnityEngine.Random.value * createThis.Length);
			rndNr -= 1;
			// Each copy draws its own x offset, and its own z offset of 0 to 13 ahead of this
			// object.
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
			GameObject.Instantiate(createThis[(int)rndNr],new Vector3(transform.position.x - 5 + UnityEngine.Random.value * 10,transform.position.y,transform.position.z + UnityEngine.Random.value * 13),transform.rotation);
		}
	}

}
