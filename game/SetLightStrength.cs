/*
 * Applies the configured intensity to this object's Light at start, if present.
 */
using UnityEngine;

[System.Serializable]
public class SetLightStrength : MonoBehaviour  
{
public float intensity;

public virtual void Start () 
{
Light l = GetComponent<Light>();
if (l) l.intensity = intensity; 
}
}
