/*
 * Moves its object forward at 30 units per second and destroys it 0.5 seconds after Start.
 */
using UnityEngine;

[System.Serializable]
public class ArrowFx : MonoBehaviour
{
	public ArrowFx()
	{
	}

	public virtual void Start()
	{
		Object.Destroy(gameObject, 0.5f);
	}

	public virtual void Update()
	{
		transform.position = transform.position + transform.forward * 30 * Time.deltaTime;
	}
}
