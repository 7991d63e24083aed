using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * Script that load a scenu by name on user click
 */
public class MUI_click_LoadScene : MonoBehaviour
{
	public string sceneName = string.Empty;
	
	void Click ()
	{
		// An empty name does nothing; the scene must be in the build settings.
		if (sceneName != string.Empty) {
			SceneManager.LoadScene (sceneName);
		}
	}
}
