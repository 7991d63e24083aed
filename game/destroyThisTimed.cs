/*
 * Destroys this game object destroyTime seconds after start, five by default.
 */
using System;
using UnityEngine;

[Serializable]
public class destroyThisTimed : MonoBehaviour
{
    public float destroyTime = 5;

    public virtual void Start()
    {
        UnityEngine.Object.Destroy(gameObject, destroyTime);
    }
}
