/*
 * A single-line text field drawn with a Unity TextMesh. It scrolls sideways to keep the cursor
 * inside a fixed world-space width and clips any overflow one character at a time. Clicking an
 * unselected field starts a coroutine that owns the editing: it closes the field that last held
 * input (tracked in a static owner), builds a blinking "|" cursor, and reads characters from the
 * platform touch keyboard, from Input.inputString, or from a buffer filled by
 * AddScreenKeyboardInput. Every edit goes through SetText, which only stores the string until
 * Initialize has run on the first Update and measured the field width. Character widths are
 * measured by rendering each character into the text mesh and caching the bounds.
 */
using System.Collections;
using UnityEngine;

public class MUI_InputText : MonoBehaviour
{
    public string text
	{
		get { return textVal; }
		// Assigning the text puts the cursor at the end. Before Initialize has run, this only
		// stores the value.
		set { SetText(value, value.Length); }
	}
	public TextMesh textMesh = null;
    /// <summary>
    /// When this is non-empty and CloudSave_GameInterface.instance exists, the text is translated
    /// and passed to the platform touch keyboard as its placeholder.
    /// </summary>
    public string touchScreenKbdPlaceholderText = string.Empty;

    /// <summary>
    /// Filled by AddScreenKeyboardInput. The read loop empties it each frame when
    /// isInputOfScreenKeyboard is set.
    /// </summary>
    protected string screenKeyboardInput = string.Empty;

    /// <summary>
    /// Marks a field fed by an on-screen key panel. Such a field never opens TouchScreenKeyboard
    /// and is not closed by a click-down elsewhere.
    /// </summary>
    public void SetIsInputOfScreenKeyboard()
    {
        isInputOfScreenKeyboard = true;
    }
    public void AddScreenKeyboardInput(char c)
    {
        if (!isInputOfScreenKeyboard)
        {
            Debug.LogError("AddScreenKeyboardInput - only for InputOfScreenKeyboard");
        }
        // The buffer is consumed only by the read loop of a field whose isInputOfScreenKeyboard
        // flag is set.
        screenKeyboardInput += c;
    }
    /// <summary>
    /// Activating goes through Click only when the field is not selected, so an editing session
    /// that is already running is not restarted. Deactivating closes at once.
    /// </summary>
    public void SetKeyboardInputActive(bool active)
    {
        if (active)
        {
            if (!selected)
            {
                Click();
            }
        }
        else
        {
            CloseKeyboard();
        }
    }
	
    /// <summary>
    /// Seconds the cursor stays shown and hidden in each blink cycle. scrollSpeed is the repeat
    /// interval, in seconds, for held left and right arrow keys.
    /// </summary>
    protected float cursorBlinkOnTime = 0.8f;
    protected float cursorBlinkOffTime = 0.6f;
    protected float scrollSpeed = 0.15f;

    protected string textVal = string.Empty;

    public bool emailInput = false;
    public bool passwordInput = false;
    public bool hideTouchScreenKbdInput = false;
    protected bool isInputOfScreenKeyboard = false;
    protected bool initialized = false;
    protected bool selected = false;
    /// <summary>
    /// Counts Updates since the last Down or Click. A click-down closes the field only after more
    /// than 3 updates, so the click that opened it does not close it again.
    /// </summary>
    protected int updatesSinceClick = 0;
    protected TouchScreenKeyboard touchKeyboard = null;
    protected TextMesh textMeshCursor = null;
    /// <summary>
    /// World-space width of the "|" glyph, used to centre the cursor on the gap between two
    /// characters.
    /// </summary>
    protected float cursorSize = 0;
    /// <summary>
    /// Time at which the cursor's visibility next toggles.
    /// </summary>
    protected float cursorSetBlinkTime = 0;
    protected float lastScrollKeyTime = 0;
    /// <summary>
    /// Scroll offset: the index, in the displayed (possibly masked) string, of the first visible
    /// character.
    /// </summary>
    protected int firstVisibleTextIndex = 0;
    /// <summary>
    /// Updates left before Initialize runs. With 1, Initialize runs on the first Update.
    /// </summary>
    protected int initializeDelay = 1;
    /// <summary>
    /// Visible width in world units. It stays at 10 until Initialize reads the real value.
    /// </summary>
    protected float textMeshFieldWidth = 10;
    /// <summary>
    /// Maps each char to its measured width. It is filled lazily by GetCharWidth and never cleared.
    /// </summary>
    protected Hashtable dictCharWidth = new Hashtable();
    /// <summary>
    /// x offset of a click inside a selected field, relative to the text mesh position. -1 means no
    /// click is pending; the read loop consumes it.
    /// </summary>
    protected float setClickCursorPos = -1;

    void Awake()
    {
        // The setup component is disabled here, but Initialize later still reads its W as the
        // field width.
        MUI_setup_TextArea setup = textMesh.gameObject.GetComponent<MUI_setup_TextArea>();
        if (setup)
        {
            setup.enabled = false;
        }
        else
        {
            Debug.LogError("MUI_setup_TextArea required for text size");
        }
    }
    void Start()
    {
        if (textMesh.alignment != TextAlignment.Left)
        {
            Debug.LogError("textMesh - Alignment - supportowany tylko Left, inne nie mają sensu");
        }
        // Before Initialize has run, this only stores the text.
        SetText(textVal, textVal.Length);
    }
    void Update()
    {
        // With initializeDelay at 1, the first Update decrements it to 0 and calls Initialize.
        // Later Updates skip this block.
        if (initializeDelay > 0)
        {
            initializeDelay--;
            if (initializeDelay <= 0)
            {
                Initialize();
            }
        }
        // Fields fed by an on-screen panel stay open. Other fields close on any new click-down
        // reported by MUI_Input once the opening click is more than 3 updates old.
        if (selected && MUI_Input.WasNowClickDown() && updatesSinceClick > 3 && !isInputOfScreenKeyboard)
        {
            CloseKeyboard();
        }
        if (textMeshCursor)
        {
            // While an arrow key was used in the last 2 × scrollSpeed (0.3 s), the cursor is
            // forced visible and its deadline keeps being pushed back.
            bool blink = Time.time - lastScrollKeyTime < scrollSpeed * 2f;

            // Once the deadline passes, visibility flips and the next deadline depends on the new
            // state. For example, if the cursor is shown at t=10, it hides at 10.8, then shows
            // again at 11.4.
            if (Time.time - cursorSetBlinkTime > 0 || blink)
            {
                textMeshCursor.gameObject.SetActive(!textMeshCursor.gameObject.activeSelf || blink);

                cursorSetBlinkTime = Time.time + (textMeshCursor.gameObject.activeSelf ? cursorBlinkOnTime : cursorBlinkOffTime);
            }
        }
        updatesSinceClick++;
    }

    void Initialize()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        MUI_setup_TextArea setup = textMesh.gameObject.GetComponent<MUI_setup_TextArea>();
        if (setup)
        {
            textMeshFieldWidth = setup.W;
            // W is multiplied by localScale.x of each ancestor, starting from the setup object's
            // parent and not the object itself. For example, W=4 with a parent at 0.5 and a
            // grandparent at 2 stays 4.
            Transform tr = setup.transform.parent;
            while (tr)
            {
                textMeshFieldWidth *= tr.localScale.x;
                tr = tr.parent;
            }
        }
        else
        {
            textMeshFieldWidth = 10;
            Debug.LogError("MUI_setup_TextArea required for text size");
        }
        // First real layout of the text, now that the width is known.
        SetText(textVal, textVal.Length);
    }
    void OnDisable()
    {
        // Closing here hides the touch keyboard, removes the cursor and releases the static owner
        // slot.
        CloseKeyboard();
    }
    void OnDestroy()
    {
        CloseKeyboard();
    }

    void Down()
    {
        updatesSinceClick = 0;
    }

    void Click()
    {
        updatesSinceClick = 0;
        
        // A click on a field that is already selected only records the click position for the read
        // loop to move the cursor. Otherwise editing starts with the cursor at the end.
        if (selected)
        {
            setClickCursorPos = MUI_Input.hitPointMUI.x - textMesh.gameObject.transform.position.x;
        }
        else
        {
            StartCoroutine(ReadKbdInputCoroutine(textVal.Length));
        }
    }
    /// <summary>
    /// Acts only while selected. Clearing selected also ends the coroutine loops, which test it
    /// each frame. The coroutine's own final call then does nothing.
    /// </summary>
    protected void CloseKeyboard()
    {
        if (selected)
        {
            if (touchKeyboard != null)
            {
                touchKeyboard.active = false;
                touchKeyboard = null;
            }
            selected = false;
            
            DestroyCursor();

            firstVisibleTextIndex = 0;
            // Scrolls the display back to the start. With the cursor destroyed, SetText only clips
            // the text.
            SetText(textVal, textVal.Length);

            if (currentInputOwner == this)
            {
                currentInputOwner = null;
            }
        }
    }
    public string GetText()
    {
        return textVal;
    }
    /// <summary>
    /// cursorPos indexes the full text. The method masks the text, clamps the scroll offset,
    /// scrolls left if the cursor sits before the visible start, scrolls right until the cursor
    /// fits, then trims the right end.
    /// </summary>
    public void SetText(string t, int cursorPos)
    {
        textVal = t;
        if (!initialized)
        {
            return;
        }
        
        int i;
        string text = string.Empty;
        if (passwordInput)
        {
            // Password text is measured and shown as one '*' per character, so all widths and
            // indices refer to the masked string.
            for (i = 0; i < textVal.Length; i++)
            {
                text += "*";
            }
        }
        else
        {
            text = textVal;
        }

        if (firstVisibleTextIndex < 0)
        {
            firstVisibleTextIndex = 0;
        }
        else if (firstVisibleTextIndex > text.Length)
        {
            firstVisibleTextIndex = text.Length;
        }

        // If the cursor is at or before the first visible char and both positions are positive,
        // the view scrolls back about half a field width. Example: field 10, chars 1 wide, offset
        // 20, cursor 20 gives an offset of 15. Otherwise the offset jumps to cursorPos, so cursor
        // 0 shows the start.
        if (cursorPos <= firstVisibleTextIndex)
        {
            if (cursorPos > 0 && firstVisibleTextIndex > 0)
            {
                float w = 0;
                while (firstVisibleTextIndex > 0 && w < textMeshFieldWidth / 2f)
                {
                    firstVisibleTextIndex--;
                    w += GetCharWidth(text[firstVisibleTextIndex], false);
                }
            }
            else
            {
                firstVisibleTextIndex = cursorPos;
            }
        }
        // From here on, cursorPos is relative to the visible substring.
        cursorPos -= firstVisibleTextIndex;
        text = text.Substring(firstVisibleTextIndex);

		// Cursor placement and scrolling right happen only while editing, when a cursor exists.
		if (textMeshCursor)
		{
			if (cursorPos < 0)
			{
				cursorPos = 0;
			}
			if (cursorPos > text.Length)
			{
				cursorPos = text.Length;
			}

            float w = 0;
            for (i = 0; i < cursorPos; i++)
            {
                w += GetCharWidth(text[i], false);
            }
            // Drops leading chars until the width before the cursor fits the field. Example: width
            // 12, field 10, chars 1 wide drops 2 chars and raises the offset by 2.
            while (w > textMeshFieldWidth && text.Length > 0)
            {
                w -= GetCharWidth(text[0], false);
                text = text.Substring(1);
                firstVisibleTextIndex++;
            }

			Vector3 pos = textMesh.gameObject.transform.position;
            // Shifting by half the cursor's width centres the "|" on the gap before the char at
            // the cursor.
            pos.x += w - cursorSize / 2f;

            textMeshCursor.transform.position = pos;
        }

        float wt = GetTextWidth(text, false);
        // Trailing chars are removed until the text fits, so the mesh ends up holding only the
        // visible part.
        while (wt > textMeshFieldWidth && text.Length > 0)
        {
            wt -= GetCharWidth(text[text.Length - 1], false);
            text = text.Remove(text.Length - 1);
        }
        textMesh.text = text;
    }
    /// <summary>
    /// Measuring overwrites textMesh.text. When restoreOldText is false, the caller must set the
    /// text again afterwards, as SetText does at its end.
    /// </summary>
    protected float GetCharWidth(char c, bool restoreOldText)
    {
        if (dictCharWidth.ContainsKey(c))
        {
            return (float)dictCharWidth[c];
        }

        string oldText = string.Empty;
        if (restoreOldText)
        {
            oldText = textMesh.text;
        }

        float width;
        Renderer r = textMesh.GetComponent<Renderer>();
        // A space is measured as the width of "a a" minus twice the width of "a".
        if (c == ' ')
        {
            textMesh.text = "a";
            float w = r.bounds.size.x;
            textMesh.text = "a a";
            width = r.bounds.size.x - 2f * w;
        }
        else
        {
            textMesh.text = string.Empty + c;
            width = r.bounds.size.x;
        }

        dictCharWidth.Add(c, width);

        if (restoreOldText)
        {
            textMesh.text = oldText;
        }
        
        return width;
    }
    protected float GetTextWidth(string txt, bool restoreOldText)
    {
        float w = 0;
        for (int i = 0; i < txt.Length; i++)
        {
            w += GetCharWidth(txt[i], restoreOldText && i == txt.Length - 1);
        }
        return w;
    }
    protected void CreateCursor()
    {
        if (textMeshCursor != null)
        {
            return;
        }

        // The cursor is a clone of the text mesh, so it shares its font, size and rotation. It has
        // the same parent and local scale, and stays hidden until the blink shows it.
        textMeshCursor = ((GameObject)Instantiate(textMesh.gameObject, textMesh.gameObject.transform.position, textMesh.gameObject.transform.rotation)).GetComponent<TextMesh>();
        textMeshCursor.gameObject.name = "Cursor";
        textMeshCursor.gameObject.transform.parent = textMesh.gameObject.transform.parent;
        textMeshCursor.gameObject.transform.localScale = textMesh.gameObject.transform.localScale;
        textMeshCursor.text = "|";
        cursorSize = textMeshCursor.GetComponent<Renderer>().bounds.size.x;
        textMeshCursor.gameObject.SetActive(false);
    }
	protected void DestroyCursor()
	{
		if (textMeshCursor != null)
		{
			Destroy(textMeshCursor.gameObject);
			textMeshCursor = null;
		}
	}
    /// <summary>
    /// Static, so at most one field edits at a time. A new session closes the previous owner first.
    /// </summary>
    protected static MUI_InputText currentInputOwner = null;
    
	IEnumerator ReadKbdInputCoroutine(int initCursorPos)
	{
        if (MUI_InputText.currentInputOwner != null)
        {
            // Closing the previous owner clears its selected flag, so its coroutine ends on its
            // next frame.
            MUI_InputText.currentInputOwner.CloseKeyboard();
        }

        string oldText = textVal;
        selected = true;
        MUI_InputText.currentInputOwner = this;

        // Takie same kursory jak textMesh
        CreateCursor();

        if (initCursorPos < 0) { initCursorPos = 0; }
        if (initCursorPos > textVal.Length) { initCursorPos = textVal.Length; }
        firstVisibleTextIndex = 0;
        SetText(textVal, textVal.Length);

        // The old text is split at the cursor. Typing edits textBefore, and textAfter holds
        // everything right of the cursor.
        string textBefore = oldText.Substring(0, initCursorPos);
        string textAfter = oldText.Substring(initCursorPos, oldText.Length - initCursorPos);
        
        // The platform keyboard opens only when it is supported and the field is not fed by a
        // panel. It starts with just the text before the cursor.
        if (!isInputOfScreenKeyboard && TouchScreenKeyboard.isSupported)
        {
            string plh = string.Empty;
            if (touchScreenKbdPlaceholderText.Length > 0 && CloudSave_GameInterface.instance != null)
            {
                plh = CloudSave_GameInterface.instance.TranslateText(touchScreenKbdPlaceholderText);
            }
			
			// hideInput is a static setting that applies to keyboards opened after it is set.
			TouchScreenKeyboard.hideInput = hideTouchScreenKbdInput;

			touchKeyboard = TouchScreenKeyboard.Open(
                textBefore,
                emailInput ? TouchScreenKeyboardType.EmailAddress : TouchScreenKeyboardType.Default,
                false, // autocorrection
                false, // multiline
                passwordInput, // secure
                false, // alert
                plh
				);
            
			yield return new WaitForSeconds(0.3f);

			if (touchKeyboard != null)
			{
				touchKeyboard.text = textBefore;
			}
        }

        // ---- onscreen keyboard ----
        if (touchKeyboard != null && !hideTouchScreenKbdInput)
        {
            // Kept here, as CloseKeyboard forgets the keyboard when the field is closed from outside.
            TouchScreenKeyboard keyboard = touchKeyboard;
            // Waits frame by frame until the keyboard closes or the field is deselected.
            while (selected && keyboard.active)
            {
                yield return null;
            }

            // A field closed from outside (a click away, another field opened) keeps what was typed.
            if (keyboard.done || !selected)
            {
                // The keyboard's text replaces the whole value with the cursor at the end.
                // textAfter is not used on this path.
                SetText(keyboard.text, keyboard.text.Length);
            }
        }
        // ---- manual keyboard ----
        else
        {
            bool enterPressed = false;
		    // Runs once per frame. It ends on Enter, on deselection, or when the platform keyboard
		    // closes.
		    while (selected && !enterPressed && (touchKeyboard == null || touchKeyboard.active))
		    {
                // Snapshot used to call SetText only when something changed this frame.
                string oldTextBefore = textBefore;
                string oldTextAfter = textAfter;

                if (touchKeyboard != null)
                {
                    // With a hidden-input platform keyboard, its text replaces textBefore
                    // entirely, and textAfter is kept.
                    textBefore = touchKeyboard.text;
                }
                else
                {
                    string inputString;
                    if (isInputOfScreenKeyboard)
                    {
                        inputString = screenKeyboardInput;
                        screenKeyboardInput = string.Empty;
                    }
                    else
                    {
                        inputString = Input.inputString;
                    }

                    // Backspace deletes the char before the cursor. Enter ends the loop and drops
                    // the rest of this frame's input. Any other char is inserted at the cursor.
                    foreach (char c in inputString)
                    {
                        if (c == "\b"[0])
                        {
                            if (textBefore.Length != 0)
                            {
                                textBefore = textBefore.Substring(0, textBefore.Length - 1);
                            }
                        }
                        else if (c == "\n"[0] || c == "\r"[0]) // enter/return
                        {
                            enterPressed = true;
                            break;
                        }
                        else
                        {
                            textBefore += c;
                        }
                    }
                    // A fresh press moves the cursor at once. A held key repeats every scrollSpeed
                    // (0.15 s). lastScrollKeyTime also keeps the cursor visible.
                    if (Input.GetKeyDown(KeyCode.LeftArrow) || (Input.GetKey(KeyCode.LeftArrow) && Time.time - lastScrollKeyTime > scrollSpeed))
                    {
                        lastScrollKeyTime = Time.time;

                        if (textBefore.Length > 0)
                        {
                            textAfter = textBefore[textBefore.Length - 1] + textAfter;
                            textBefore = textBefore.Remove(textBefore.Length - 1);
                        }
                    }
                    else if (Input.GetKeyDown(KeyCode.RightArrow) || (Input.GetKey(KeyCode.RightArrow) && Time.time - lastScrollKeyTime > scrollSpeed))
                    {
                        lastScrollKeyTime = Time.time;

                        if (textAfter.Length > 0)
                        {
                            textBefore += textAfter.Substring(0, 1);
                            textAfter = textAfter.Substring(1);
                        }
                    }
                    else if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        // Home/Up move the cursor to the start, End/Down to the end, and Delete
                        // removes the char after the cursor.
                        textAfter = textBefore + textAfter;
                        textBefore = string.Empty;
                    }
                    else if (Input.GetKeyDown(KeyCode.End) || Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        textBefore += textAfter;
                        textAfter = string.Empty;
                    }
                    else if (Input.GetKeyDown(KeyCode.Delete) && textAfter.Length > 0)
                    {
                        textAfter = textAfter.Substring(1);
                    }
                }

                if (setClickCursorPos >= 0)
                {
                    float w = 0;
                    int i = 0;
                    // GetCharWidth with false can overwrite textMesh.text when measuring an
                    // uncached char, so the visible text is saved and written back.
                    string text = textMesh.text;
                    // Walks the visible chars, stopping before any char whose midpoint lies at or
                    // past the click. Example: chars 1 wide and a click at 1.4 give i=1, because 1
                    // + 0.5 ≥ 1.4.
                    while (i < textMesh.text.Length && w < setClickCursorPos)
                    {
                        float w2 = GetCharWidth(textMesh.text[i], false);
                        if (w + w2 / 2f >= setClickCursorPos)
                        {
                            break;
                        }
                        else
                        {
                            w += w2;
                            i++;
                        }
                    }
                    setClickCursorPos = -1f;
                    textMesh.text = text; // restore unclipped text

                    // Adding the scroll offset turns the visible index into a full-text index.
                    // Chars then move across the cursor gap, never more than textAfter holds.
                    int cursorPos = firstVisibleTextIndex + i;
                    if (cursorPos > textBefore.Length)
                    {
                        int remainingChars = Mathf.Min(cursorPos - textBefore.Length, textAfter.Length);
                        textBefore += textAfter.Substring(0, remainingChars);
                        textAfter = textAfter.Substring(remainingChars);

                        // Keeps the platform keyboard in line, since its text stands for the text
                        // before the cursor.
                        if (touchKeyboard != null)
                        {
                            touchKeyboard.text = textBefore;
                        }
                    }
                    else if (cursorPos < textBefore.Length)
                    {
                        textAfter = textBefore.Substring(cursorPos) + textAfter;
                        textBefore = textBefore.Remove(cursorPos);

                        if (touchKeyboard != null)
                        {
                            touchKeyboard.text = textBefore;
                        }
                    }
                }

                if (textBefore != oldTextBefore || textAfter != oldTextAfter)
                {
                    SetText(textBefore + textAfter, textBefore.Length);
                }
                yield return null;
            }

            // A cancelled platform keyboard restores the text from before editing began.
            if (touchKeyboard != null && touchKeyboard.wasCanceled)
            {
                SetText(oldText, oldText.Length);
            }
        }
        CloseKeyboard();
	}
}
