/*
 * Quits the application as soon as this component starts.
 */
using System;
using UnityEngine;

[Serializable]
public class Exitting : MonoBehaviour
{
	public virtual void Start()
	{
		Application.Quit();
	}

	public virtual void Main()
	{
	}
}
