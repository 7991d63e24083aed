/*
 * Creeps the object along its local x and z at 0.01 units per second. It snaps either world
 * coordinate back to its Start value once that coordinate passes the start by 0.01 on x or 0.007
 * on z.
 */
using System;
using UnityEngine;

[Serializable]
public class KicsitMozgatoBasz : MonoBehaviour
{
	public float curX = 0F;
	public float curZ = 0F;
	public virtual void  Start()
	{
		curX = transform.position.x;
		curZ = transform.position.z;
	}

	public virtual void  Update()
	{
		transform.Translate(0.01F * Time.deltaTime,0,0.01F * Time.deltaTime);
		if (transform.position.x > curX + 0.01f)
		{
			Vector3 resetX = transform.position;
			resetX.x = curX;
			transform.position = resetX;
		}
		if (transform.position.z > curZ + 0.007f)
		{
			Vector3 resetZ = transform.position;
			resetZ.z = curZ;
			transform.position = resetZ;
		}
	}

}
