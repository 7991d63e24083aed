/*
 * Persistent test helper for cycling screen resolutions, hiding the UI camera and capturing
 * screenshots. Start keeps a single instance across scene loads and destroys any later copy.
 * MUI_setup_Scaler.currTestResolutionsIndex is shared with the scaler: NextResolution and
 * TakeScreenshotAllRes move it, and TakeScreenshot reads it to name files. The static screenNum,
 * raised by PrepareScreenShotNum, numbers the screenshot files. HideUI remembers the camera it
 * disabled so that it can restore it later.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class TestingHelper : UnityEngine.MonoBehaviour
{
	[NonSerialized]
	public static TestingHelper instance;

	[NonSerialized]
	public static int screenNum;

	private string messageResolution;

	private float messageResolutionEndTime;

	private bool interfaceHidden;

	/// <summary>
	/// The camera object that HideUI disabled, or null when nothing is hidden, so showing the UI
	/// again reactivates only what was hidden here.
	/// </summary>
	private UnityEngine.GameObject hiddenCam;

	public TestingHelper()
	{
		messageResolution = string.Empty;
	}

	static TestingHelper()
	{
	}

	public virtual void Start()
	{
		// The bool cast uses Unity's object test, so an instance that was already destroyed counts
		// as absent and this object takes over.
		if ((bool) instance)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		instance = this;
	}

	public virtual void Update()
	{
		StepTestingMode();
	}

	public virtual void NextResolution()
	{
		MUI_setup_Scaler.currTestResolutionsIndex++;
		// Wraps back to 0 after the last entry; for example, with 4 resolutions, index 3 moves to
		// 0.
		if (MUI_setup_Scaler.currTestResolutionsIndex >= MUI_setup_Scaler.testResolutions.Length)
		{
			MUI_setup_Scaler.currTestResolutionsIndex = 0;
		}
		UnityEngine.Screen.SetResolution(MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width, MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height, false);
		messageResolution = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Resolution changed to: ", MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width), "x"), MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height), " ("), MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].screenshotName), ")");
		// Unscaled time keeps the 3-second expiry running even while TakeScreenshotAllRes slows
		// timeScale.
		messageResolutionEndTime = UnityEngine.Time.unscaledTime + 3f;
	}

	public virtual bool IsUIHidden()
	{
		return interfaceHidden;
	}

	public virtual void HideUI(bool hide)
	{
		// The early return keeps a call that repeats the current state from searching again or
		// touching hiddenCam.
		if (hide == interfaceHidden)
		{
			return;
		}
		if (hide)
		{
			interfaceHidden = true;
		}
		else
		{
			interfaceHidden = false;
		}
		if (interfaceHidden)
		{
			// The MUI camera name is tried first, then the player's UI camera path. If neither
			// exists, the hidden flag is still set but nothing is disabled.
			UnityEngine.GameObject uiCamera = UnityEngine.GameObject.Find("MUI_Camera");
			if (!uiCamera)
			{
				uiCamera = UnityEngine.GameObject.Find("Player/Camera_UI");
			}
			if ((bool) uiCamera)
			{
				uiCamera.SetActive(false);
				hiddenCam = uiCamera;
			}
		}
		else if ((bool) hiddenCam)
		{
			hiddenCam.SetActive(true);
			hiddenCam = null;
		}
	}

	public virtual void StepTestingMode()
	{
	}

	public virtual void PrepareScreenShotNum(bool allRes)
	{
		screenNum++;
		string resolutionName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, MUI_Screen.width), "x"), MUI_Screen.height);
		if (MUI_setup_Scaler.currTestResolutionsIndex >= 0 || allRes)
		{
			resolutionName = MUI_setup_Scaler.testResolutions[0].screenshotName;
		}
		string fileName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Screenshot_", screenNum.ToString("0000")), "_"), resolutionName), ".png");
	}

	public virtual void TakeScreenshot(string suffix)
	{
		string resolutionName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, MUI_Screen.width), "x"), MUI_Screen.height);
		// A negative index means no test resolution is active, so the name falls back to the live
		// MUI_Screen size, for example "1280x720".
		if (MUI_setup_Scaler.currTestResolutionsIndex >= 0)
		{
			resolutionName = MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].screenshotName;
		}
		// Example: screenNum 12, name "800x600" and suffix "_a" give
		// "Screenshot_0012_800x600_a.png".
		string fileName = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Screenshot_", screenNum.ToString("0000")), "_"), resolutionName), suffix), ".png");
		UnityEngine.Application.CaptureScreenshot(fileName);
	}

	public virtual IEnumerator TakeScreenshotAllRes()
	{
		// The saved timeScale is restored after the loop, and 0.01 nearly freezes gameplay while
		// the resolutions change.
		float timeScale = UnityEngine.Time.timeScale;
		UnityEngine.Time.timeScale = 0.01f;
		MUI_setup_Scaler.currTestResolutionsIndex = 0;
		while (MUI_setup_Scaler.currTestResolutionsIndex < MUI_setup_Scaler.testResolutions.Length)
		{
			UnityEngine.Screen.SetResolution(MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width, MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height, false);
			UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Resolution changed to ", MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].width), "x"), MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].height), " "), MUI_setup_Scaler.testResolutions[MUI_setup_Scaler.currTestResolutionsIndex].screenshotName));
			// Two frames and two end-of-frame waits pass after each SetResolution call before the
			// capture.
			yield return null;
			yield return null;
			yield return new UnityEngine.WaitForEndOfFrame();
			yield return new UnityEngine.WaitForEndOfFrame();
			// The UI is forced visible before each capture.
			if (interfaceHidden)
			{
				HideUI(false);
			}
			TakeScreenshot(string.Empty);
			// One more frame passes after the capture call before the next resolution is set.
			yield return null;
			MUI_setup_Scaler.currTestResolutionsIndex++;
		}
		// The last test resolution stays set, so the index is left on it.
		MUI_setup_Scaler.currTestResolutionsIndex = MUI_setup_Scaler.testResolutions.Length - 1;
		UnityEngine.Time.timeScale = timeScale;
	}

	public virtual void Main()
	{
	}
}
