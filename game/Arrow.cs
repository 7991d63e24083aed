/*
 * Swaps the icon's renderer material to mat2 when ChangeColor is called.
 */
using System;
using UnityEngine;

[Serializable]
public class Arrow : MonoBehaviour
{
	public GameObject icon;

	public Material mat2;

	public virtual void ChangeColor()
	{
		icon.GetComponent<Renderer>().material = mat2;
	}

	public virtual void Main()
	{
	}
}
