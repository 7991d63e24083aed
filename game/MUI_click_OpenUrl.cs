/*
 * On click, opens url unless it is empty or both platform flags are true.
 */
using UnityEngine;

public class MUI_click_OpenUrl : MonoBehaviour
{
	public string url = "https://play.google.com/store/apps/developer?id=Sample+Studio";
	
	void Click ()
	{
		if (url != string.Empty) {
			if (!Platform.linuxStandalone || !Platform.steam)
				Application.OpenURL (url);
		}
	}
}
