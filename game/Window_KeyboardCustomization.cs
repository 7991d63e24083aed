using UnityEngine;

/// <summary>The keyboard customisation window, opened from the menu or by its shortcut (F1).</summary>
public class Window_KeyboardCustomization : MonoBehaviour
{
	/// <summary>Whether the window was last opened by its shortcut rather than from the menu.</summary>
	public static bool openedFromShortcut;

	public static void OnOpeningFromShortcut()
	{
		openedFromShortcut = true;
	}
}
