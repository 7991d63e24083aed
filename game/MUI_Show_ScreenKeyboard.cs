/*
 * On click, disables the field's own keyboard input and opens the screen keyboard for it with the
 * label's text.
 */
using UnityEngine;

public class MUI_Show_ScreenKeyboard : MonoBehaviour {

	public MUI_ScreenKeyboard keyboard;
    public MUI_InputText inputField;
	public TextMesh inputLabel;

	public GameObject hideScreen;
		
	void Click() {
		if( keyboard != null ) {
            inputField.SetKeyboardInputActive(false);
			keyboard.Show(inputField, inputLabel != null ? inputLabel.text : string.Empty, hideScreen );
		}
	}
}
