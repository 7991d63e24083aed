/*
 * Turns a signed cash amount into display text by splitting off the sign, then formatting the
 * magnitude.
 */
using System;
using UnityEngine;

[Serializable]
public class Format : MonoBehaviour
{
	public static string Cash(int i)
	{
		string prefix = "$";
		// -1234 gives "-$1,234"; grouping follows the current culture.
		if (i < 0)
		{
			i *= -1;
			prefix = "-$";
		}
		return prefix + i.ToString("N0");
	}

	public virtual void Main()
	{
	}
}
