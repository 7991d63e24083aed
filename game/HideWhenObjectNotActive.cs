/*
 * Every 0.7 seconds shows or hides this object's renderer and box collider to match whether target
 * is itself active. time starts at zero, so the first Update checks at once.
 */
using UnityEngine;

[System.Serializable]
public class HideWhenObjectNotActive : MonoBehaviour
{    
    public GameObject target;

    private float time = 0;
    private BoxCollider boxCollider;

    public void Awake() 
    {
        boxCollider = (BoxCollider)GetComponent(typeof(BoxCollider));
    }
    
    public void Update() 
    {   
        if (time < Time.time) 
        {
            time = Time.time + 0.7f;
            bool targetState = target.activeSelf;
            
            GetComponent<Renderer>().enabled = targetState;
            boxCollider.enabled = targetState;
        }
    }
}
