/*
 * Waits one frame and then, if MissionManager.difficulty is 1, replaces this object's text with a
 * translated description in textColor; otherwise the text stays unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DifficultyLevelMapDescription : MonoBehaviour
{
	public Color textColor;

	public virtual IEnumerator Start()
	{
		yield return null;
		if (MissionManager.difficulty == 1)
		{
			TextMesh textMesh = (TextMesh)GetComponent(typeof(TextMesh));
			textMesh.text = Trl.Get("tDifficultyLevelDescription");
			textMesh.color = textColor;
		}
	}

	public virtual void Main()
	{
	}
}
