/*
 * Turns on one of the base objects, chosen by whether the saved xSize is even or odd; it uses 0
 * when xSize is unset.
 */
using System;
using UnityEngine;

[Serializable]
public class BaseSelect : MonoBehaviour
{
	public GameObject[] @base;

	public virtual void  Awake()
	{
		int tar = 0;
		if (PlayerPrefs.HasKey("xSize"))
		{
			tar = PlayerPrefs.GetInt("xSize");
		}
		@base[tar % 2].SetActive(true);
	}

}
