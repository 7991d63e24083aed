using System;
using UnityEngine;

[Serializable]
public class Format : MonoBehaviour
{
	public static string Cash(int i)
	{
		string text = "$";
		// -1234 gives "-$1,234"; grouping follows the current culture.
		if (i < 0)
		{
			i *= -1;
			text = "-$";
		}
		return text + i.ToString("N0");
	}

	public virtual void Main()
	{
	}
}
