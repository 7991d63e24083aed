/*
 * Holds global debug and test switches, every one defaulting to false or zero.
 */
using UnityEngine;

/// <summary>
/// Debugging control flags.
/// </summary>
public static class CloudSave_Debug
	{
	public static bool debugLog = false;
	public static bool testDeleteCloudPlayerPrefs = false;
	public static bool testDontAutoLoginToMainMenu = false;
	public static int testMinDelayBetweenSaves = 0;
	}
