using UnityEngine;

/// <summary>The keyboard customisation window, opened from the menu or by its shortcut (F1).</summary>
public class Window_KeyboardCustomization : MonoBehaviour
{
	public static void OnOpeningFromShortcut()
	{
	}
}
