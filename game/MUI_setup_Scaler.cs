using System;
using UnityEngine;

/// <summary>
/// The test resolutions TestingHelper cycles through and names its screenshots after;
/// currTestResolutionsIndex is -1 while none is set.
/// </summary>
[Serializable]
public class MUI_setup_Scaler : MonoBehaviour
{
	[Serializable]
	public class TestResolution
	{
		public int width;
		public int height;
		public string screenshotName;

		public TestResolution(int width, int height, string screenshotName)
		{
			this.width = width;
			this.height = height;
			this.screenshotName = screenshotName;
		}
	}

	[NonSerialized]
	public static int currTestResolutionsIndex = -1;

	[NonSerialized]
	public static TestResolution[] testResolutions = new TestResolution[] {
		new TestResolution(1280, 720, "1280x720"),
		new TestResolution(1920, 1080, "1920x1080"),
		new TestResolution(1024, 768, "1024x768"),
		new TestResolution(2048, 1536, "2048x1536"),
		new TestResolution(2436, 1125, "2436x1125")
	};
}
