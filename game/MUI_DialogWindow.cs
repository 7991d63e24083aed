using UnityEngine;

/**
 * Class that presents how MegaUi can be used
 * 
 * Usage: 
 * 
 * method SetText .... sets text on text mesh with index defined by number
 *   indexes_0: text on panel
 * 
 * method ShowButton shows button object
 * method HideButton hides button object
 */
public class MUI_DialogWindow : MonoBehaviour
{
	/*Containts tex meshs starting from the top*/
	public TextMesh[] textMesh;
	/*buttons*/
	public GameObject[] button;
	/*Planel Picture*/
	public GameObject picture;

	void Start ()
	{
	
	}
	
	/// <summary>
	/// SendMessage carries one argument, so the index is fixed in the method name.
	/// </summary>
	void SetText0 (string text)
	{
		SetText (0, text);
	}
	
	void SetText1 (string text)
	{
		SetText (1, text);
	}

	void SetText2 (string text)
	{
		SetText (2, text);
	}

	void SetText3 (string text)
	{
		SetText (3, text);
	}

	void SetText (int index, string text)
	{
		// An out-of-range index is silently ignored.
		if (index >= 0 && index < textMesh.Length) {
			textMesh [index].text = text;
			// DontRequireReceiver lets text meshes without a BreakNow handler pass without an
			// error.
			textMesh [index].gameObject.SendMessage ("BreakNow", SendMessageOptions.DontRequireReceiver);
		}
	}

	void ShowButton (int index)
	{
		// An out-of-range index is silently ignored.
		if (index >= 0 && index < button.Length) {
			button [index].SetActive (true);
		}
	}

	void HideButton (int index)
	{
		if (index >= 0 && index < button.Length) {
			button [index].SetActive (false);
		}
	}

	void SetPictureMaterial (Material mat)
	{
		// Does nothing when no picture is set.
		if (picture) {
			picture.GetComponent<Renderer> ().material = mat;
		}
	}
}
