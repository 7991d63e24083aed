/*
 * Server error kinds backed by int, numbered implicitly from 0 upward.
 */
using UnityEngine;

[System.Serializable]
public enum ServerWWWErrorCode : int {
	CloudSaveNotInitialized,
	CloudSaveNotLoggedIn,
	ErrorConnectingServer
}
