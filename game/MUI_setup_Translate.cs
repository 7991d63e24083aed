using UnityEngine;

/**
 * Translates the text of the TextMesh it is attached to: the text is taken as a key for Trl.
 * 
 * TranslateFromStart does it again after the key was changed (CheckTexts sends it).
 */
public class MUI_setup_Translate : MonoBehaviour
{
	void Start ()
	{
		TranslateFromStart ();
	}

	void TranslateFromStart ()
	{
		TextMesh tm = GetComponent<TextMesh> ();
		if (tm) {
			tm.text = Trl.Get (tm.text);
		}
	}
}
