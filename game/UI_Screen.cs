using UnityEngine;

/// <summary>
/// A screen of the gaze menu: UI_Interface shows it and sends "Activate", and sends "Deactivate" when
/// it moves on to another screen, which hides this one.
/// </summary>
[System.Serializable]
public class UI_Screen : MonoBehaviour
{
	public virtual void Activate()
	{
		gameObject.SetActive(true);
	}

	public virtual void Deactivate()
	{
		gameObject.SetActive(false);
	}
}
