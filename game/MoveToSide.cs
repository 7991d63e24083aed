/*
 * At start, scales the object's local x by the screen aspect divided by 4:3, so a 16:9 screen
 * multiplies it by about 1.33.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveToSide : MonoBehaviour
{
    public MoveToSide()
    {
    }

    public virtual void Start()
    {
        float Aspect = Screen.width * 1F / Screen.height;
        float Scale = Aspect * 3F / 4F;
        Vector3 localPos = this.transform.localPosition;
        localPos.x = localPos.x * Scale;
        this.transform.localPosition = localPos;
    }
}
