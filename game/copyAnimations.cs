/*
 * On Awake, copies every clip from the source object's Animation into this object's Animation.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class copyAnimations : MonoBehaviour
{
    public GameObject source;

    public virtual void Awake()
    {
        Animation myAnimation = gameObject.GetComponent<Animation>();
        Animation parentAnimation = source.GetComponent<Animation>();
        foreach (AnimationState parentAnimationState in parentAnimation)
        {
            // Each clip is added under its source state name, so callers play it by the same name.
            myAnimation.AddClip(parentAnimation[parentAnimationState.name].clip, parentAnimationState.name);
        }
    }
}
