/*
 * Draws an immediate-mode test panel that drives the AdMobController singleton. A typed banner ID
 * is passed to show or hide that banner, and buttons load an interstitial and display it once
 * ready.
 */
using UnityEngine;

public class AdMobController_Test : MonoBehaviour
{
    public GUISkin skin;
    public string bannerId;

    void OnGUI()
    {
        if (skin != null)
            GUI.skin = skin;

        // The area is about 91% of the width and 99% of the height, centred: on a 1100×1010 screen
        // it is 1000×1000 at offset (50, 5).
        BeginPage(Screen.width / 1.1f, Screen.height / 1.01f);

        bannerId = GUILayout.TextField(bannerId);

        if (GUILayout.Button("DisplayBanner"))
        {
            AdMobController.Instance.DisplayBanner(bannerId);
        }
        if (GUILayout.Button("HideBanner"))
        {
            AdMobController.Instance.HideBanner(bannerId);
        }
        if (GUILayout.Button("LoadIntersitial"))
        {
            AdMobController.Instance.LoadInterstitial();
        }
        // The display button is drawn only on passes where the interstitial reports ready, so it
        // is absent until then.
        if (AdMobController.Instance.IsInterstitialReady() == true)
        {
            if (GUILayout.Button("DisplayIntersitial"))
            {
                AdMobController.Instance.DisplayInterstitial();
            }
        }

        EndPage();
    }

    private void BeginPage(float width, float height)
    {
        GUILayout.BeginArea(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height));
    }

    private void EndPage()
    {
        GUILayout.EndArea();
    }
}
