using UnityEngine;

/**
 * Go write a TextMesh color into material color so it show in editor
 */
public class MUI_setup_FontColor : MonoBehaviour
{
	void Start ()
	{
		TextMesh tm = gameObject.GetComponent<TextMesh> ();
		// Does nothing without a TextMesh. Reading material makes a per-object copy, so the shared
		// material is unchanged.
		if (tm) {
			this.GetComponent<Renderer> ().material.SetColor ("_Color", tm.color);
		}
	}
}
