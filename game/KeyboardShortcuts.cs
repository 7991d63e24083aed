/*
 * Maps game actions to Unity key codes, layering player-chosen bindings over a fixed default table
 * and storing them in PlayerPrefs as JSON. Init runs once on first use: it copies the customizable
 * defaults into the custom array, overwrites them with any saved keys, and pushes the Back key to
 * MUI_Input. Lookups such as GetKeyDown, GetKey and GetKeyName resolve through GetKeyCode, which
 * checks the custom array before the defaults. Rebinding or resetting marks the custom set as
 * changed, and SaveCustomChanges writes it only when that flag is set.
 */
using System;
using UnityEngine;

[Serializable]
public class KeyboardShortcuts : MonoBehaviour {

    /// <summary>
    /// Guards Init so the copy and load run once; it is set before that work because
    /// CopyCustomShortcutsFromDefault calls Init again.
    /// </summary>
    [NonSerialized]
    protected static bool initialized;

    /// <summary>
    /// The third argument marks an entry as customizable: the first 14 entries are copied into the
    /// custom array, while the 10 Testing_ entries stay fixed and are found only through the
    /// fallback search in GetKeyCode.
    /// </summary>
    [NonSerialized]
    protected static KbdShortcutCode[] defaultShortcutKeys = new KbdShortcutCode[]{ 
        new KbdShortcutCode(KbdShortcut.Back, KeyCode.Escape, true), 
        new KbdShortcutCode(KbdShortcut.KeyboardHelp, KeyCode.F1, true),
        new KbdShortcutCode(KbdShortcut.ShowHidePanel, KeyCode.Tab, true), 
        new KbdShortcutCode(KbdShortcut.SpeedUp, KeyCode.KeypadPlus, true), 
        new KbdShortcutCode(KbdShortcut.SpeedDown, KeyCode.KeypadMinus, true), 
        new KbdShortcutCode(KbdShortcut.Pause, KeyCode.Pause, true), 
        new KbdShortcutCode(KbdShortcut.SpawnMenu, KeyCode.LeftControl, true), 
        new KbdShortcutCode(KbdShortcut.SwitchGrenade, KeyCode.Space, true), 
        new KbdShortcutCode(KbdShortcut.Heal, KeyCode.LeftAlt, true),
        new KbdShortcutCode(KbdShortcut.Upgrade, KeyCode.Z, true),
        new KbdShortcutCode(KbdShortcut.ScrollLeft, KeyCode.LeftArrow, true),
        new KbdShortcutCode(KbdShortcut.ScrollRight, KeyCode.RightArrow, true), 
        new KbdShortcutCode(KbdShortcut.ScrollUp, KeyCode.UpArrow, true), 
        new KbdShortcutCode(KbdShortcut.ScrollDown, KeyCode.DownArrow, true), 

        new KbdShortcutCode(KbdShortcut.Testing_NextResolution, KeyCode.F5, false), 
        new KbdShortcutCode(KbdShortcut.Testing_TakeScreenshot, KeyCode.F6, false), 
        new KbdShortcutCode(KbdShortcut.Testing_ShowHideUI, KeyCode.F7, false), 
        new KbdShortcutCode(KbdShortcut.Testing_TakeScreenshotAllRes, KeyCode.F9, false),
        new KbdShortcutCode(KbdShortcut.Testing_MobileScaling, KeyCode.F8, false),
        new KbdShortcutCode(KbdShortcut.Testing_Cash, KeyCode.C, false),
        new KbdShortcutCode(KbdShortcut.Testing_NextWave, KeyCode.W, false),
        new KbdShortcutCode(KbdShortcut.Testing_ClearSave, KeyCode.S, false),
        new KbdShortcutCode(KbdShortcut.Testing_AllUpdates, KeyCode.U, false),
        new KbdShortcutCode(KbdShortcut.Testing_AllUpdatesOff, KeyCode.Alpha0, false),
                
    }; // defaultShortcutKeys

    /// <summary>
    /// Holds one entry per customizable default, in the same order, built by
    /// CopyCustomShortcutsFromDefault and then changed by loading or rebinding.
    /// </summary>
    [NonSerialized]
    protected static KbdShortcutCode[] customShortcutKeys;

    /// <summary>
    /// Set by ResetCustomShortcuts and SetCustomShortcutKey, cleared by SaveCustomChanges just
    /// before it writes.
    /// </summary>
    [NonSerialized]
    protected static bool changedCustom; // zmena prikazu v custom nastaveni

    /// <summary>
    /// PlayerPrefs key under which the JSON text is stored and read.
    /// </summary>
    [NonSerialized]
    public static string shortcutsSaveName = "shortcuts";



    public static KeyCode GetKeyCode(KbdShortcut shortcut) {
        Init();
        // Matching is by shortcut, not key, so a custom entry cleared to KeyCode.None returns None
        // instead of falling back to its default.
        for( int i = 0; i < customShortcutKeys.Length; i++ ) {
            if( customShortcutKeys[i].shortcut == shortcut ) {
                return customShortcutKeys[i].key;
            } //if 
        } //for 
        for( int i = 0; i < defaultShortcutKeys.Length; i++ ) {
            if( defaultShortcutKeys[i].shortcut == shortcut ) {
                return defaultShortcutKeys[i].key;
            } //if 
        } //for 
        // Reached only for a shortcut present in neither table.
        Debug.LogError("KeyboardShortcuts.GetKey - unknown shortcut " + shortcut );
        return KeyCode.None;
    } //GetKeyCode

    public static string GetKeyName(KbdShortcut shortcut) {
        if( shortcut == KbdShortcut.None ) {
            return string.Empty;
        }
        KeyCode key = GetKeyCode(shortcut);
        string name = Enum.GetName(typeof(KeyCode), key);
        // A translated key label wins; otherwise digit keys lose their "Alpha" prefix, so Alpha0
        // is shown as "0".
        if( Trl.Has("tKeyName_" + name) ) {
            return Trl.Get("tKeyName_" + name);
		}
		if( name.StartsWith("Alpha") ) {
			name = name.Substring(5);
		}
		return name;
	} //GetKeyName

    public static bool GetKeyDown(KbdShortcut shortcut) {
        return Input.GetKeyDown(GetKeyCode(shortcut));
    } //GetKeyDown

    public static bool GetKey( KbdShortcut shortcut ) {
        return Input.GetKey(GetKeyCode(shortcut));
    } //GetKey


    // inicializace klaves
    public static void Init() {
        if( initialized ) {
            return;
        }
        initialized = true;
        // When the stored text is empty, the copied defaults are left as they are.
        CopyCustomShortcutsFromDefault();
        LoadCustomShortcuts();
        UpdateBackShortcut();
    } //Init

    // nacteni customizovanych klaves 
    public static KbdShortcutCode[] GetCustomShortcutKeys() {
        Init();
        return customShortcutKeys;
    } //GetCustomShortcutKeys


    // obnoveni defaultnich klaves v custom
    public static void ResetCustomShortcuts() {
        // Called before Init, the Init run inside this copy loads saved keys, and the copy that
        // follows then replaces them with the defaults again.
        CopyCustomShortcutsFromDefault();
        UpdateBackShortcut();
        changedCustom = true;
    } //ResetCustomShortcuts

    // kopie originalnich klaves do customizovanych
    public static void CopyCustomShortcutsFromDefault() {
        Init();
        int i = 0;
        int j = 0;
        int c = 0;

        // Make array of custom shortcuts
        for( i = 0; i < defaultShortcutKeys.Length; i++ ) {
            if( defaultShortcutKeys[i].customizable ) {
                c++;
            } //if 
        } //for
        customShortcutKeys = new KbdShortcutCode[c];

        // Fill custom shortcuts from default
        j = 0;
        for( i = 0; i < defaultShortcutKeys.Length; i++ ) {
            if( defaultShortcutKeys[i].customizable ) {
                // New entries are built, so a later change to a custom key leaves the default
                // table unchanged.
                customShortcutKeys[j] = new KbdShortcutCode( 
                    defaultShortcutKeys[i].shortcut, 
                    defaultShortcutKeys[i].key, 
                    defaultShortcutKeys[i].customizable
                );
                j++;
            } //if
        } //for
    } //CopyCustomShortcutsFromDefault

    /// <summary>
    /// Leaves MUI_Input without a back key until UpdateBackShortcut restores it.
    /// </summary>
    public static void BlockBackShortcut() {
        MUI_Input.backKeyCode = KeyCode.None;
    } //BlockBackShortcut()

    public static void UpdateBackShortcut() {
        // Every change to the bindings calls this, so MUI_Input always uses the current Back key.
        MUI_Input.backKeyCode = GetKeyCode(KbdShortcut.Back);
    } //UpdateBackShortcut()

    public static void SetCustomShortcutKey( KbdShortcut shortcut, KeyCode key ) {
        Init();
        int i;

        // clear those customized shortcuts with the same key
        for( i = 0; i < customShortcutKeys.Length; i++ ) {
            if( customShortcutKeys[i].key == key ) {
                customShortcutKeys[i].key = KeyCode.None;
            } //if
        } //for
        // set changed shortcut
        for( i = 0; i < customShortcutKeys.Length; i++ ) {
            if( customShortcutKeys[i].shortcut == shortcut ) {
                customShortcutKeys[i].key = key;
            } //if
        } //for

        UpdateBackShortcut();
        changedCustom = true;
    } //SetCustomShortcutKey()

    public static void SaveCustomChanges() {
        if( changedCustom ) {
            // The flag is cleared before saving, so a second call with no changes in between
            // writes nothing.
            changedCustom = false;
            SaveCustomShortcuts();
        } //if
    } //SaveCustomChanges()

    // save custom key shortcuts into player preferences
    public static void SaveCustomShortcuts() {
        Init();

        JSONObject jsonShortcuts = new JSONObject( JSONObject.Type.OBJECT );
        JSONObject jsonShortcutKeys = new JSONObject( JSONObject.Type.ARRAY );
        for( int i = 0; i < customShortcutKeys.Length; i++ ) {
            int keyCode = (int)customShortcutKeys[i].key;
            // Entries are keyed by enum name, so loading matches them by name rather than by
            // position.
            jsonShortcutKeys.AddField( customShortcutKeys[i].shortcut.ToString(), keyCode );  // save human readable string
        } //for
        jsonShortcuts.AddField( "shortcuts", jsonShortcutKeys );
        string txt = jsonShortcuts.Print();
        PlayerPrefs.SetString( shortcutsSaveName, txt );
        PlayerPrefs.Save();
    } // SaveCustomShortcuts

    // try to load custom key shortcuts
    public static void LoadCustomShortcuts() {
        string txt = null;
        // A missing preference reads as an empty string, which leaves the defaults in place.
        txt = PlayerPrefs.GetString(shortcutsSaveName);
        if( txt.Length == 0 ) {
            return;
        }
        JSONObject jsonShortcut = new JSONObject(txt);
        JSONObject jsonShortcutKeys = jsonShortcut.GetField("shortcuts" );
        if( jsonShortcutKeys ) {
            // Only shortcuts that have a custom entry are looked up; a name missing from the saved
            // data keeps its default key, and saved names with no entry are ignored.
            for( int i = 0; i < customShortcutKeys.Length; i++ ) {
                int keyNum = 0;
                if( jsonShortcutKeys.GetField(ref keyNum, customShortcutKeys[i].shortcut.ToString()) ) {
                    customShortcutKeys[i].key = (KeyCode)keyNum;
                }
            } //for
        }
    } // LoadCustomShortcuts
} // KeyboardShortcuts
