/*
 * Turns this object every frame to face the target.
 */
using System;
using UnityEngine;

[Serializable]
public class LookatTarget : MonoBehaviour
{
    public GameObject lookatTarget;

    public virtual void Update()
    {
        transform.LookAt(lookatTarget.transform);
    }
}
