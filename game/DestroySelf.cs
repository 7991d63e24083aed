/*
 * Destroys its object after time seconds, counted from Start.
 */
using UnityEngine;

[System.Serializable]
public class DestroySelf : MonoBehaviour
{
	public float time;
	
	public DestroySelf()
	{
	// The default time is four seconds.
	time = 4f;
	}
	
	public virtual void Start()
	{
		Object.Destroy(gameObject, time);
	}
}
