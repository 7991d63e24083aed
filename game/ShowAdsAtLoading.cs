/*
 * On start, shows a full-screen ad if ads are active and startMission is false.
 */
using System;
using UnityEngine;

[Serializable]
public class ShowAdsAtLoading : MonoBehaviour
{
    public virtual void Start()
    {
        if (!AdManager.startMission && AdManager.AreAdActive())
            AdManager.ShowFullScreen();
    }
}
