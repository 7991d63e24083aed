/*
 * Keeps its object alive across scene loads from Start onward.
 */
using UnityEngine;

[System.Serializable]
public class DontDestroyOnLoad : MonoBehaviour
{
	public DontDestroyOnLoad()
	{
	}

	public virtual void Start()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
}
