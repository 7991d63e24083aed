/*
 * Labels the speed controls, with a top multiplier of 3, 4 or 5 from saved upgrades.
 */
using System;
using UnityEngine;

[Serializable]
public class SetupTimeText : MonoBehaviour
{
    public virtual void Start()
    {
        int topSpeed;
        topSpeed = 3;
        if (SaveWrapper.HasKey("Upgrade201")){
            topSpeed = 4;
        }
         // Checked last, so Upgrade202 alone gives x5.
         if (SaveWrapper.HasKey("Upgrade202")){
            topSpeed = 5;
        }
        ((TextMesh)GetComponent(typeof(TextMesh))).text = "| |  /2  x1  x2  x" + topSpeed;
    }
}
