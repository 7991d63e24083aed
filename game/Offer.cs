/*
 * Serializable data holder for one offer's id, name, reward, url, icon, app id, type and state.
 */
using System;
using UnityEngine;

[Serializable]
public class Offer
{
    public string ID;
    public string name;
    public int reward;
    public string url;
    public Texture icon;
    public int steamAppId;
	public OfferType type;
	public OfferState state;

    public Offer()
    {
    }
}
