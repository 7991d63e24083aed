/*
 * Each frame, moves moveThis to the point where the mouse ray hits a collider. While the left
 * button is held, it spawns the first createThis prefab and the explosion at that point.
 */
using System;
using UnityEngine;

[Serializable]
public class Raycast : MonoBehaviour
{
	public GameObject moveThis;
	public RaycastHit hit;
	public GameObject[] createThis;
	public GameObject explosion;
	public float cooldown = 0;
	public float changeCooldown = 0;
	public int selected = 0;
	public virtual void  Start()
	{
	}

	public virtual void  Update()
	{
		if (cooldown > 0)
		{
			cooldown -= Time.deltaTime;
		}
		if (changeCooldown > 0)
		{
			changeCooldown -= Time.deltaTime;
		}
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray,out hit))
		{
			moveThis.transform.position = hit.point;
			// Each spawn sets cooldown to 0.1, so holding the button gives at most one spawn per
			// frame and about ten per second.
			if (Input.GetMouseButton(0) && cooldown <= 0)
			{
				GameObject.Instantiate(createThis[0],moveThis.transform.position,moveThis.transform.rotation);
				GameObject.Instantiate(explosion,moveThis.transform.position,moveThis.transform.rotation);
				cooldown = 0.1F;
			}
		}
	}

}
