/*
 * Unity component storing a mission index; its Awake and Main hooks do nothing.
 */
using UnityEngine;

[System.Serializable]
public class SetMissionIndex : MonoBehaviour
{
    public int missionIndex;
    public virtual void Awake()
    {
    }

    public virtual void Main()
    {
    }
}
