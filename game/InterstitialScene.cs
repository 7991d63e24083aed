/*
 * Screen with a single Show button that displays an interstitial, relying on the Interstitial.Init
 * call in the menu scene's Start. Its five interstitial events (cached, shown, clicked, hidden and
 * error) are only logged and toasted natively and change no state here. Escape returns to the menu
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InterstitialScene : MonoBehaviour
{
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;

    //---------------------------------------
    // METHODS
    //---------------------------------------

    private void Start()
    {
    }

    public void OnGUI()
    {
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Interstitial", labelStyle);

        if (GUI.Button(new Rect(40, 180, Screen.width - 80, 120), "Show", buttonStyle))
        {
            // The result comes back through the events subscribed in OnEnable, such as OnAdShown,
            // OnAdHidden or OnError.
            AdinCube.Interstitial.Show();
        }

    }

    void OnEnable()
    {
        // The same five static events are removed in OnDisable, so no handler outlives this scene.
        AdinCubeInterstitialEventManager.OnAdCached += OnAdCached;
        AdinCubeInterstitialEventManager.OnAdShown += OnAdShown;
        AdinCubeInterstitialEventManager.OnError += OnError;
        AdinCubeInterstitialEventManager.OnAdClicked += OnAdClicked;
        AdinCubeInterstitialEventManager.OnAdHidden += OnAdHidden;
    }

    void OnDisable()
    {
        AdinCubeInterstitialEventManager.OnAdCached -= OnAdCached;
        AdinCubeInterstitialEventManager.OnAdShown -= OnAdShown;
        AdinCubeInterstitialEventManager.OnError -= OnError;
        AdinCubeInterstitialEventManager.OnAdClicked -= OnAdClicked;
        AdinCubeInterstitialEventManager.OnAdHidden -= OnAdHidden;
    }

    void OnAdCached()
    {
        AdinCube.NativeLog("OnAdCached");
        AdinCube.NativeToast("OnAdCached");
    }

    void OnAdShown()
    {
        AdinCube.NativeLog("OnAdShown");
        AdinCube.NativeToast("OnAdShown");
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

    void OnAdHidden()
    {
        AdinCube.NativeLog("OnAdHidden");
        AdinCube.NativeToast("OnAdHidden");
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Loading the menu unloads this scene, which disables the script and removes its event
            // handlers.
            SceneManager.LoadScene("AdinCubeExample");
        }
    }

    public void CreateStyles()
    {
        buttonStyle = new GUIStyle(GUI.skin.button);
        buttonStyle.fontSize = 50;

        labelStyle = new GUIStyle(GUI.skin.label);
        labelStyle.fontSize = 50;
        labelStyle.normal.textColor = Color.black;
    }
}
