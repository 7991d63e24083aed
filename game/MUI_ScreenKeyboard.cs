/*
 * An on-screen key panel that edits its own text field (inputText) and copies the result into
 * another field. Show copies the target's text and password flag, activates the panel, starts the
 * field's input and hides an optional screen. Key buttons call OnKeyPressed with a key name, which
 * sends characters into inputText through AddScreenKeyboardInput. ENTER copies the text back via
 * CloseKeyboard, while CancelKeyboard only deactivates the panel. OnDisable then stops the field's
 * input and shows the hidden screen again. Key labels are found by name under the panel and
 * relabelled for the current shift and symbol mode.
 */
using UnityEngine;

public class MUI_ScreenKeyboard : MonoBehaviour
{
    public TextMesh inputLabel;
    public MUI_InputText inputText = null;

    public void Awake()
    {
    }

    public void Destroy()
    {
    }

    protected void Initialize()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        InitTextKeys();
        FillTextKeys();

        if (inputText != null)
        {
            // After this call, inputText reads only from the panel's buffer, never from
            // TouchScreenKeyboard or Input.inputString.
            inputText.SetIsInputOfScreenKeyboard();
        }
        else
        {
            Debug.LogError("inputText missing");
        }
    }

    public void Start()
    {
        Initialize();
    }
    
    protected MUI_InputText fillInput = null;
    protected GameObject hideScreen = null;

    public void Show(MUI_InputText _fillInput, string label, GameObject _hideScreen)
    {
        // Activating first runs OnEnable, which initializes the keys once and resets to lowercase
        // letters before the text is copied.
        gameObject.SetActive(true);
        
        fillInput = _fillInput;
        hideScreen = _hideScreen;
        // Copying the flag makes the panel's field mask its text like the target's.
        inputText.passwordInput = _fillInput.passwordInput;
        inputText.text = _fillInput.text;
        inputLabel.text = label;

        // Starts inputText's editing coroutine if it is not already selected.
        inputText.SetKeyboardInputActive(true);

        if (hideScreen != null)
        {
            hideScreen.SetActive(false);
        }
    }

    /// <summary>
    /// The target field keeps its old text. OnDisable still shows hideScreen again.
    /// </summary>
    public void CancelKeyboard()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    public void CloseKeyboard()
    {
        if (hideScreen != null)
        {
            hideScreen.SetActive(true);
        }
        // fillInput is set only by Show, so this expects Show to have been called first.
        fillInput.text = inputText.text;
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// OnEnable can run before Start. The initialized flag makes both paths build the key table
    /// only once.
    /// </summary>
    public void OnEnable()
    {
        Initialize();

        shiftMode = false;
        symMode = 0;
        if (textKeys != null && textKeys.Length > 0)
        {
            FillTextKeys();
        }
    }

    public void OnDisable()
    {
        // Deselects the panel's field, which ends its reading coroutine.
        inputText.SetKeyboardInputActive(false);

        if (hideScreen != null)
        {
            hideScreen.SetActive(true);
        }
    }

    /// <summary>
    /// Four parallel tables of 29 entries. Index i is one button, whose object is named by its
    /// baseKeys char. Space entries in sym2Keys outside the space-bar slot act as blank keys.
    /// </summary>
    protected static char[] baseKeys = { 'q', 'w', 'e', 'r', 't', 'y', 'u', 'i', 'o', 'p', 'a', 's', 'd', 'f', 'g', 'h', 'j', 'k', 'l', 'z', 'x', 'c', 'v', 'b', 'n', 'm', ',' , ' ', '.' };
    protected static char[] shiftKeys = { 'Q', 'W', 'E', 'R', 'T', 'Y', 'U', 'I', 'O', 'P', 'A', 'S', 'D', 'F', 'G', 'H', 'J', 'K', 'L', 'Z', 'X', 'C', 'V', 'B', 'N', 'M', ',' , ' ', '.' };
    protected static char[] sym1Keys = { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0', '@', '&', '%', '=', '+', '-', '*', '(', ')', '!', '?', '\'', '"', ':', ';', '_', ',', ' ', '.' };
    protected static char[] sym2Keys = { '#', '/', '\\', '[', ']', '{', '}', '<', '>', '|', '$', '~', '^', '`', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ',', ' ', '.' };

    /// <summary>
    /// In letter mode, SHIFT toggles case. In symbol mode, it swaps between pages 1 and 2. SYMBOLS
    /// switches letters to page 1 and either page back to letters. The shift state survives symbol
    /// mode.
    /// </summary>
    public void OnKeyPressed(string skey)
    {
        if (skey == "SHIFT")
        {
            if (symMode == 0)
            {
                shiftMode = !shiftMode;
            }
            else if (symMode == 1)
            {
                symMode = 2;
            }
            else
            {
                symMode = 1;
            }
            FillTextKeys();
        }
        else if (skey == "SYMBOLS")
        {
            if (symMode == 0)
            {
                symMode = 1;
            }
            else
            {
                symMode = 0;
            }
            FillTextKeys();
        }
        else if (skey == "BACKSPACE")
        {
            // inputText's read loop treats '\b' as deleting the char before the cursor.
            inputText.AddScreenKeyboardInput('\b');
        }
        else if (skey == "ENTER")
        {
            CloseKeyboard();
        }
        else
        {
            // Buttons are identified by their base char, and the char for the current mode is
            // sent. For example, button "q" sends '1' in symMode 1.
            int i = FindKeyIndex(skey);
            if (i < 0)
            {
                Debug.LogError("Unknown key");
                return;
            }
            char key = GetCurrentKey(i);
            // Blank slots on page 2 send nothing, while the space bar, whose base char is ' ',
            // still sends a space.
            if (key == ' ' && baseKeys[i] != ' ')
            {
                return;
            }
            inputText.AddScreenKeyboardInput(key);
        }
    }

    /// <summary>
    /// Depth-first search that returns the first match in child order. The parent itself is not
    /// checked.
    /// </summary>
    protected GameObject FindObject(Transform parent, string name)
    {
        foreach (Transform c in parent)
        {
            if (c.name == name)
            {
                return c.gameObject;
            }
            GameObject go = FindObject(c, name);
            if (go != null)
            {
                return go;
            }
        }
        return null;
    }

    protected int FindKeyIndex(string skey)
    {
        // Only the first character of the key name is matched. An empty or unknown name gives -1.
        if (skey.Length < 1)
        {
            return -1;
        }
        char key = skey[0];
        for (int i = 0; i < baseKeys.Length; i++)
        {
            if (baseKeys[i] == key)
            {
                return i;
            }
        }
        return -1;
    }

    protected TextMesh[] textKeys = null;
    protected TextMesh textSHIFT = null;
    protected GameObject iconSHIFT = null;
    protected TextMesh textSYMBOLS = null;

    protected bool initialized = false;
    protected bool shiftMode = false;
    protected int symMode = 0; // 0 1 2

    protected void InitTextKeys()
    {
        textKeys = new TextMesh[baseKeys.Length];
        GameObject go;
        TextMesh[] ttexts;
        for (int i = 0; i < baseKeys.Length; i++)
        {
            go = FindObject(transform, baseKeys[i].ToString());
            if (!go)
            {
                Debug.LogError("Can't find key button for key " + baseKeys[i].ToString());
                continue;
            }
            // The first TextMesh in the button, including inactive ones, becomes its label. A
            // button without one leaves a null slot that FillTextKeys skips.
            ttexts = go.GetComponentsInChildren<TextMesh>(true);
            if (ttexts.Length > 0)
            {
                textKeys[i] = ttexts[0];
            }
        }
        go = FindObject(transform, "SHIFT");
        if (go)
        {
            // Under SHIFT, a child with a TextMesh is the text label and any other child is the
            // icon. When several children match, the last one wins.
            foreach (Transform c in go.transform)
            {
                if (c.gameObject.GetComponent<TextMesh>())
                {
                    textSHIFT = c.gameObject.GetComponent<TextMesh>();
                }
                else
                {
                    iconSHIFT = c.gameObject;
                }
            }
        }
        else
        {
            Debug.LogError("Can't find key button for key SHIFT");
        }
        go = FindObject(transform, "SYMBOLS");
        if (go)
        {
            ttexts = go.GetComponentsInChildren<TextMesh>(true);
            if (ttexts.Length > 0)
            {
                textSYMBOLS = ttexts[0];
            }
        }
        else
        {
            Debug.LogError("Can't find key button for key SYMBOLS");
        }
    }

    protected char GetCurrentKey(int i)
    {
        // symMode 2 takes precedence over 1, and both take precedence over shift, which takes
        // precedence over the base letters.
        if (symMode == 2)
        {
            return sym2Keys[i];
        }
        else if (symMode == 1)
        {
            return sym1Keys[i];
        }
        else if (shiftMode)
        {
            return shiftKeys[i];
        }
        return baseKeys[i];
    }

    protected void FillTextKeys()
    {
        for (int i = 0; i < baseKeys.Length; i++)
        {
            if (!textKeys[i])
            {
                continue;
            }
            textKeys[i].text = GetCurrentKey(i).ToString();
        }
        // The SYMBOLS button shows the mode it switches to. The shift icon shows only in letter
        // mode. In symbol mode, the shift text names the other symbol page.
        if (textSYMBOLS != null)
        {
            if (symMode != 0)
            {
                textSYMBOLS.text = "aB";
            }
            else
            {
                textSYMBOLS.text = "@12";
            }
        }
        if (iconSHIFT != null)
        {
            if (symMode != 0)
            {
                iconSHIFT.SetActive(false);
            }
            else
            {
                iconSHIFT.SetActive(true);
            }
        }
        if (textSHIFT != null)
        {
            if (symMode == 1)
            {
                textSHIFT.gameObject.SetActive(true);
                textSHIFT.text = "#/";
            }
            else if (symMode == 2)
            {
                textSHIFT.gameObject.SetActive(true);
                textSHIFT.text = "12";
            }
            else
            {
                textSHIFT.gameObject.SetActive(false);
            }
        }
    }
}
