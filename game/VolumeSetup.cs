/*
 * Sets the attached AudioSource's volume in Awake from a stored float read through MUI_data.
 */
using System;

[Serializable]
public class VolumeSetup : UnityEngine.MonoBehaviour
{
	public VolumeSetup()
	{
	}

	public virtual void Awake()
	{
		base.GetComponent<UnityEngine.AudioSource>().volume = MUI_data.GetFloat(1);
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
