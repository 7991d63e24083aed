/*
 * Shows a translated $2000 reward-video offer on the attached TextMesh while AdManager reports one
 * available, and blank text otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GetMoneyInfo : MonoBehaviour
{
	public GetMoneyInfo()
	{
	}

	public virtual void Start()
	{
		StartCoroutine(Idle());
	}

	public virtual IEnumerator Idle()
	{
		while (true)
		{
			((TextMesh)GetComponent(typeof(TextMesh))).text = (AdManager.IsAvailableRewardVideoAd() ? Trl.Get("tGetMoneyInfo") + "$2000" : string.Empty);
			// Rechecks once per second, so the text may lag ad availability by up to a second.
			yield return new WaitForSeconds(1f);
		}
	}

	public virtual void Main()
	{
	}
}
