/*
 * Unity component holding a soldier's configured stats, materials, equipment prefabs and flags,
 * with GetHP scaling the base HP by a saved upgrade multiplier.
 */
using UnityEngine;
using System;

[Serializable]
public class SetupSoldier : MonoBehaviour
{
    public string myName;
    public UnityEngine.Material body;
    public UnityEngine.Material helmet;
    public UnityEngine.Material button;
    public float speed = 3;
    public int price = 100;
    public UnityEngine.GameObject gun;
    public int grenades;
    public int molotov;
    public int dynamite;
    public int acidGrenades;
    public int freezeGrenades;
    public int HP = 100;
    public UnityEngine.GameObject missile;
    public bool sentryGun;
    public bool decoy;
    public bool civil;
    public bool hero;
    public CommanderType commander = CommanderType.none;
    public UnityEngine.GameObject sentryGunPrefab;
    public bool birdHunter;
    public UnityEngine.GameObject grenadePrefab;
    public float grenadeDelay = 5;
    public bool immuneToThrowers;
    public bool piercing;
    public UnityEngine.GameObject shieldPrefab;

    /// <summary>
    /// Checks the upgrade keys from highest multiplier to lowest and uses the first one found, so
    /// owning several never stacks; e.g. with Upgrade206 and Upgrade205 both saved, HP 100 gives
    /// 200.
    /// </summary>
    public virtual int GetHP()
    {
        float multiplier = 1;
        if(SaveWrapper.HasKey("Upgrade229"))multiplier = 2.5f;
        else if(SaveWrapper.HasKey("Upgrade228"))multiplier = 2.2f;
        else if(SaveWrapper.HasKey("Upgrade206"))multiplier = 2;
        else if(SaveWrapper.HasKey("Upgrade205"))multiplier = 1.5f;
        // The cast truncates, so HP 101 with the 1.5 multiplier gives 151 rather than 151.5.
        return (int)(HP * multiplier);
    }

    public virtual void Main()
    {
    }
}
