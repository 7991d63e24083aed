/*
 * Shows the saved cash behind a translated label and refreshes the text every half second in an
 * endless coroutine while the component runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CashInShop : MonoBehaviour
{
	private string cashLabel;

	private TextMesh tm;

	public CashInShop()
	{
		cashLabel = string.Empty;
	}

	public virtual void Start()
	{
		tm = (TextMesh)GetComponent(typeof(TextMesh));
		// The label is translated once at start.
		cashLabel = string.Concat(Trl.Get("tCash"), ": ");
		StartCoroutine(CashCoroutine());
	}

	public virtual IEnumerator CashCoroutine()
	{
		while (true)
		{
			tm.text = string.Concat(cashLabel, Format.Cash(SaveWrapper.GetInt("Cash")));
			yield return new WaitForSeconds(0.5f);
		}
	}

	public virtual void Main()
	{
	}
}
