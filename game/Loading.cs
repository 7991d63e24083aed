/*
 * Shows a transition message, waits half a second, then either quits the application or loads the
 * scene named in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Loading : MonoBehaviour
{

    public bool exitApp = false;

    public IEnumerator Start()
    {
        if (exitApp == true)
        {
            ((TextMesh)GetComponent(typeof(TextMesh))).text = "Exiting...";
        }
        else
        {
            ((TextMesh)GetComponent(typeof(TextMesh))).text = Trl.Get("tLoading") + AdManager.GetVendorName();
        }

        // The pause keeps the message on screen before the scene load or quit replaces it.
        yield return new WaitForSeconds(0.5f);

        if (exitApp == true)
        {
            Application.Quit();
        }
        else
        {
            SceneManager.LoadScene(PlayerPrefs.GetString("sceneToLoad"));
        }
    }

}
