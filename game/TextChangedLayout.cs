using UnityEngine;

/// <summary>
/// Receives "TextChanged" from code that rewrites a TextMesh (TeamManager's cash line and any-unit
/// info) and lays the new text out again through the object's MUI_setup_TextArea, if it has one.
/// </summary>
public class TextChangedLayout : MonoBehaviour
{
	void TextChanged()
	{
		SendMessage("BreakNow", SendMessageOptions.DontRequireReceiver);
	}
}
