using UnityEngine;

/// <summary>A keyboard shortcut and the key that triggers it.</summary>
public class KbdShortcutCode
{
	public KbdShortcut shortcut;
	public KeyCode key;
	public bool customizable;

	public KbdShortcutCode(KbdShortcut shortcut, KeyCode key, bool customizable)
	{
		this.shortcut = shortcut;
		this.key = key;
		this.customizable = customizable;
	}
}
