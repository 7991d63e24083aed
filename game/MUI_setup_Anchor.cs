using UnityEngine;

/**
 * Set local pozition on game object it is attached to screen.Width 
 * 
 * Default resolution is 4:3  
 * 
 * hideOnStart default - turned on
 */
public class MUI_setup_Anchor : MonoBehaviour
{
	public bool hideOnStart = true;
	
	void Awake ()
	{
		Vector3 newPos = this.transform.localPosition;
		// Scales x by the aspect ratio against 4:3, e.g. 1024x768 gives 1.0 and 1920x1080 gives
		// 1.333.
		newPos.x *= Screen.width * 0.75f / Screen.height;
		this.transform.localPosition = newPos;
		
		if (hideOnStart) {
			// Needs a Renderer; only its drawing is hidden, the object stays active.
			this.GetComponent<Renderer> ().enabled = false;
		}
	}
}
