/*
 * Screen for rewarded video: Fetch requests an ad and Show plays it, and the Show button is greyed
 * out until an ad has been fetched. The fetched event sets showEnabled and the shown event clears
 * it, so each successful fetch allows one show. All seven rewarded events are logged and toasted
 * natively, and Escape returns to the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RewardedScene : MonoBehaviour
{
    private GUIStyle buttonStyle;
    private GUIStyle labelStyle;
    private bool showEnabled;

    //---------------------------------------
    // METHODS
    //---------------------------------------

    private void Start()
    {
        showEnabled = false;
    }

    public void OnGUI()
    {
        CreateStyles();

        GUI.Label(new Rect(40, 40, Screen.width - 80, 80), "Rewarded video", labelStyle);
        if (GUI.Button(new Rect(40, 180, Screen.width - 80, 120), "Fetch", buttonStyle))
        {
            AdinCube.Rewarded.Fetch();
        }

        // GUI.enabled applies to every control drawn after it is set, so it is restored to true
        // right after the Show button.
        GUI.enabled = showEnabled;
        if (GUI.Button(new Rect(40, 340, Screen.width - 80, 120), "Show", buttonStyle))
        {
            AdinCube.Rewarded.Show();
        }
        GUI.enabled = true;

    }

    void OnEnable()
    {
        AdinCubeRewardedEventManager.OnAdCompleted += OnAdCompleted;
        AdinCubeRewardedEventManager.OnAdFetched += OnAdFetched;
        AdinCubeRewardedEventManager.OnFetchError += OnFetchError;
        AdinCubeRewardedEventManager.OnAdShown += OnAdShown;
        AdinCubeRewardedEventManager.OnError += OnError;
        AdinCubeRewardedEventManager.OnAdClicked += OnAdClicked;
        AdinCubeRewardedEventManager.OnAdHidden += OnAdHidden;
    }

    void OnDisable()
    {
        AdinCubeRewardedEventManager.OnAdCompleted -= OnAdCompleted;
        AdinCubeRewardedEventManager.OnAdFetched -= OnAdFetched;
        AdinCubeRewardedEventManager.OnFetchError -= OnFetchError;
        AdinCubeRewardedEventManager.OnAdShown -= OnAdShown;
        AdinCubeRewardedEventManager.OnError -= OnError;
        AdinCubeRewardedEventManager.OnAdClicked -= OnAdClicked;
        AdinCubeRewardedEventManager.OnAdHidden -= OnAdHidden;
    }

    public void OnAdCompleted()
    {
        AdinCube.NativeLog("OnAdCompleted");
        AdinCube.NativeToast("OnAdCompleted");
    }

    void OnAdFetched()
    {
        AdinCube.NativeLog("OnAdFetched");
        AdinCube.NativeToast("OnAdFetched");
        showEnabled = true;
    }

    /// <summary>
    /// A failed fetch leaves showEnabled unchanged, so Show stays disabled unless an earlier fetch
    /// succeeded and has not been shown yet.
    /// </summary>
    void OnFetchError(string errorCode)
    {
        AdinCube.NativeLog("OnFetchError: " + errorCode);
        AdinCube.NativeToast("OnFetchError: " + errorCode);
    }

    void OnAdShown()
    {
        AdinCube.NativeLog("OnAdShown");
        AdinCube.NativeToast("OnAdShown");
        // Clearing the flag here means a new Fetch is needed before Show is enabled again.
        showEnabled = false;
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
