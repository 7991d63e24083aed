/*
 * Tracks an offer's stage; closed is 0, so it is the default.
 */
using UnityEngine;

[System.Serializable]
public enum OfferState {
	closed,
	open,
	rewardReady
}
