/*
 * Instantiates a randomly chosen zombie prefab at a given position.
 */
using UnityEngine;

[System.Serializable]
public class SpawnerData : MonoBehaviour {
	
	public GameObject[] prefab; 
	
	public virtual void SpawnZombie(Vector3 pos) {
		Instantiate(prefab[Random.Range(0, prefab.Length)], pos, Quaternion.identity);
	}
}
