/*
 * Lists ad providers with fixed integer values; num follows them, equalling 2.
 */
using UnityEngine;
using System;

[System.Serializable]
public enum AdsType {
	AdinCube = 0,
	IronSource = 1, 
	num
}
