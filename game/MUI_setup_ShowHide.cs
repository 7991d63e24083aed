using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides all the MUI screens under its object (its active children) and shows them again.
/// </summary>
public class MUI_setup_ShowHide : MonoBehaviour
{
	private List<GameObject> hiddenScreens = new List<GameObject>();

	/// <summary>
	/// true hides every active child; false shows again the ones it hid.
	/// </summary>
	void MUISetupHideAll(bool hide)
	{
		if (hide)
		{
			foreach (Transform child in transform)
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.SetActive(false);
					hiddenScreens.Add(child.gameObject);
				}
			}
		}
		else
		{
			foreach (GameObject screen in hiddenScreens)
			{
				if (screen)
					screen.SetActive(true);
			}
			hiddenScreens.Clear();
		}
	}
}
