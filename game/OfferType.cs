/*
 * Kinds of offer; none is 0 and serves as the default.
 */
using UnityEngine;

[System.Serializable]
public enum OfferType {
	none,
	install
}
