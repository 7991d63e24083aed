/*
 * Turns this object every frame to face the obj transform.
 */
using UnityEngine;

[System.Serializable]
public class LookAtObject : MonoBehaviour
{

    public Transform obj;

    public void Start()
    {
    }

    public void Update()
    {
        transform.LookAt(obj);
    }


}
