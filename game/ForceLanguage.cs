/*
 * Inspector context-menu action that writes the chosen language code to PlayerPrefs under
 * "Language" and saves it immediately.
 */
using System;
using Boo.Lang.Runtime;

[Serializable]
public class ForceLanguage : UnityEngine.MonoBehaviour
{
	public string language;

	public ForceLanguage()
	{
		language = "EN";
	}

	[UnityEngine.ContextMenu("Force")]
	public virtual void Force()
	{
		UnityEngine.PlayerPrefs.SetString("Language", language);
		UnityEngine.PlayerPrefs.Save();
	}

	public virtual void Main()
	{
	}
}
