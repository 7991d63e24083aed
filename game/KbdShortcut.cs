/*
 * Names keyboard-driven actions, from navigation and game speed to Testing_ prefixed debug
 * commands.
 */
using UnityEngine;

[System.Serializable]
public enum KbdShortcut
{
	   None,
	   Back,
	   KeyboardHelp,
	   ShowHidePanel,
	   SpeedUp,
	   SpeedDown,
	   Pause,
	   SpawnMenu,
	   SwitchGrenade,
	   Heal,
	   Upgrade,
	   ScrollLeft,
	   ScrollRight,
	   ScrollUp,
	   ScrollDown,
	   /// <summary>
	   /// Values are implicit from 0, so inserting or reordering members renumbers every later
	   /// entry.
	   /// </summary>
	   Testing_NextResolution,
	   Testing_TakeScreenshot,
	   Testing_ShowHideUI,
	   Testing_TakeScreenshotAllRes,
	   Testing_MobileScaling,
	   Testing_Cash,
	   Testing_NextWave,
	   Testing_ClearSave,
	   Testing_AllUpdates,
	   Testing_AllUpdatesOff
}
