/*
 * Main menu of the ad demo. On start it sets the app key for each platform, asks for user consent
 * and initializes interstitials. It then draws a label and three buttons, and each button loads
 * the scene for one ad type. Consent results arrive through static events and are logged and
 * toasted natively.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdinCubeExample : MonoBehaviour
{
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;

    //---------------------------------------
    // METHODS
    //---------------------------------------

    private void Start()
    {
        Screen.fullScreen = false;

        AdinCube.SetAndroidAppKey("TEST_ANDROID_APP_KEY");
        AdinCube.SetIOSAppKey("TEST_IOS_APP_KEY");
        // Consent is asked after both keys are set. The answer arrives later through OnAccepted,
        // OnDeclined or OnError.
        AdinCube.UserConsent.Ask();
        AdinCube.Interstitial.Init();
    }

    void OnEnable()
    {
        // These events are static, so each += is undone in OnDisable; otherwise a disabled or
        // destroyed menu would keep receiving callbacks.
        AdinCubeUserConsentEventManager.OnAccepted += OnAccepted;
        AdinCubeUserConsentEventManager.OnDeclined += OnDeclined;
        AdinCubeUserConsentEventManager.OnError += OnError;
    }

    void OnDisable()
    {
        AdinCubeUserConsentEventManager.OnAccepted -= OnAccepted;
        AdinCubeUserConsentEventManager.OnDeclined -= OnDeclined;
        AdinCubeUserConsentEventManager.OnError -= OnError;
    }

    void OnAccepted()
    {
        AdinCube.NativeLog("OnAccepted");
        AdinCube.NativeToast("OnAccepted");
    }

    void OnDeclined()
    {
        AdinCube.NativeLog("OnDeclined");
        AdinCube.NativeToast("OnDeclined");
    }

    void OnError(string errorCode)
    {
        AdinCube.NativeLog("OnError: " + errorCode);
        AdinCube.NativeToast("OnError: " + errorCode);
    }

    public void OnGUI()
    {
        // Styles are rebuilt on every call by copying the current GUI.skin.
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Select your ad type", labelStyle);

        // The buttons are 120 high and start at 180, 340 and 500, leaving 40 pixels between them.
        // Scenes load by name, so each name must match a scene in the build.
        if (GUI.Button(new Rect(40, 180, Screen.width - 80, 120), "Interstitial", buttonStyle))
        {
            SceneManager.LoadScene("InterstitialScene");
        }

        if (GUI.Button(new Rect(40, 340, Screen.width - 80, 120), "Banner", buttonStyle))
        {
            SceneManager.LoadScene("BannerScene");
        }

        if (GUI.Button(new Rect(40, 500, Screen.width - 80, 120), "Rewarded video", buttonStyle))
        {
            SceneManager.LoadScene("RewardedScene");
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
