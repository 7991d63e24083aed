/*
 * Lists commander kinds; none is 0, the enum default, num equals 5.
 */
using UnityEngine;

[System.Serializable]
public enum CommanderType {
	none,
	addRank,
	addExplosives,
	addElectric,
	medic,
	num
}
