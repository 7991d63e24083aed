/*
 * Shows a smart-size banner at the bottom of the screen while this script is enabled and hides it
 * when the script is disabled, for example when the scene is left. Banner events update the status
 * text that OnGUI draws. The shown event also records the banner height so the Back button can sit
 * above the banner. Both the Back button and the Escape key return to the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BannerScene : MonoBehaviour
{
    private GUIStyle labelStyle;
    private GUIStyle smallLabelStyle;
    private int bannerHeight;
    /// <summary>
    /// OnAdLoaded and then OnAdShown replace this text; errors and clicks leave it unchanged.
    /// </summary>
    private string text = "Currently loading banner...";

    //---------------------------------------
    // METHODS
    //---------------------------------------

    private void Start()
    {
        AdinCube.Banner.Show(AdinCube.Banner.Size.SMART, AdinCube.Banner.Position.Bottom);
    }

    public void OnGUI()
    {
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Banner", labelStyle);

        GUI.Label(new Rect(40, 180, Screen.width - 80, 80), text, smallLabelStyle);

        // bannerHeight is 0 until OnAdShown, so the 120-high Back button first ends at the screen's
        // bottom, then moves up by the banner height to end above the banner.
        if (GUI.Button(new Rect(40, Screen.height - 120 - bannerHeight, Screen.width - 80, 120), "Back", labelStyle))
        {
            SceneManager.LoadScene("AdinCubeExample");
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("AdinCubeExample");
        }
    }

    void OnEnable()
    {
        AdinCubeBannerEventManager.OnAdLoaded += OnAdLoaded;
        AdinCubeBannerEventManager.OnAdShown += OnAdShown;
        AdinCubeBannerEventManager.OnError += OnError;
        AdinCubeBannerEventManager.OnAdClicked += OnAdClicked;
    }

    void OnDisable()
    {
        // The banner is hidden before unsubscribing, so it does not stay on screen over the menu
        // after SceneManager.LoadScene unloads this scene.
        AdinCube.Banner.Hide();
        AdinCubeBannerEventManager.OnAdLoaded -= OnAdLoaded;
        AdinCubeBannerEventManager.OnAdShown -= OnAdShown;
        AdinCubeBannerEventManager.OnError -= OnError;
        AdinCubeBannerEventManager.OnAdClicked -= OnAdClicked;
    }

    void OnAdLoaded()
    {
        text = "Banner Loaded.";
        AdinCube.NativeLog("OnAdLoaded");
        AdinCube.NativeToast("OnAdLoaded");
    }

    void OnAdShown()
    {
        text = "Banner displayed.";
        AdinCube.NativeLog("OnAdShown");
        AdinCube.NativeToast("OnAdShown");
        // If the height is 150, for example, the top of the Back button moves from Screen.height -
        // 120 to Screen.height - 270.
        bannerHeight = AdinCube.Banner.GetHeight();
    }

    void OnError(string errorCode)
    {
        AdinCube.NativeLog("OnError: " + errorCode);
        AdinCube.NativeToast("OnError: " + errorCode);
    }

    void OnAdClicked()
    {
        AdinCube.NativeLog("OnAdClicked");
        AdinCube.NativeToast("OnAdClicked");
    }

    public void CreateStyles()
    {
        labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.fontSize = 50;
        labelStyle.normal.textColor = Color.black;

        smallLabelStyle = new GUIStyle(GUI.skin.label);
        smallLabelStyle.fontSize = 40;
        smallLabelStyle.normal.textColor = Color.black;
    }
}
