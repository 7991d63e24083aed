/*
 * Groups ad formats: interstitials, banners and rewards, numbered 0 to 2.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public enum PriorityConfigType
{
	Interstitials,
	Banners,
	Rewards,
}
