/*
 * Spins the object about its local Z axis at speed degrees per second, from a random start angle.
 */
using System;
using UnityEngine;

[Serializable]
public class smiglo : MonoBehaviour
{
    public float speed = 300f;

    public virtual void Start()
    {
        transform.Rotate(0, 0, UnityEngine.Random.Range(0f, 300f));
    }

    public virtual void Update()
    {
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
