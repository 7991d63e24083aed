/*
 * Handlers for the extras menu that open external store and social pages. The first link also pays
 * a one-time cash reward, and its teaser is hidden once that reward has been claimed.
 */
using System;
using UnityEngine;

[Serializable]
public class ExtrasScreen : MonoBehaviour
{
	public TextMesh offerText;

	public GameObject[] teaser;

	public virtual void Start()
	{
		if (PlayerPrefs.HasKey("LinkClicked1") && (bool)teaser[0])
		{
			teaser[0].SetActive(false);
		}
	}

	public virtual void OpenLink1()
	{
		Application.OpenURL("https://store.example/books/details/Zombie_Defense_Origins?id=book-0001");
		AddLinkCash(1, 2000);
		teaser[0].SetActive(false);
	}

	public virtual void Facebook()
	{
		Application.OpenURL("https://social.example/pages/Zombie-Defence");
	}

	public virtual void OpenLink2()
	{
		Application.OpenURL("https://store.example/apps/details?id=com.studio.example.warlocks");
	}

	public virtual void AddLinkCash(int offerID, int reward)
	{
		// The PlayerPrefs key marks the reward as paid, so repeat clicks add nothing; offer 1
		// stores 2000 under LinkClicked1 and raises Cash by 2000 once.
		if (!PlayerPrefs.HasKey("LinkClicked" + offerID))
		{
			PlayerPrefs.SetInt("LinkClicked" + offerID, reward);
			int cash = 0;
			if (SaveWrapper.HasKey("Cash"))
			{
				cash = SaveWrapper.GetInt("Cash");
			}
			cash += reward;
			SaveWrapper.SetInt("Cash", cash);
		}
	}

	public virtual void Main()
	{
	}
}
