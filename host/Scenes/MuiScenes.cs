// The MUI kit's scene "MUI": the MUI camera with MUI_Input, buttons on layer "MUI" with the MUI_click_*
// actions, a slider, the menu sound, two text fields, the screen keyboard, a dialog window, a text
// checker and the small MUI_setup_* / MUI_effect_* parts, each with only what its script looks up.
using StandIn;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Gives the scene name "MUI" the builder BuildMui. RegisterAll calls this partial method
        /// along with the other areas' registrations.
        /// </summary>
        static partial void RegisterMuiScenes()
        {
            Engine.RegisterScene("MUI", BuildMui);
        }

        /// <summary>
        /// Makes a named object on layer "MUI" at a local position, under parent or at the root
        /// when parent is null. A zero size adds no collider, so only objects given a size can be
        /// hit; for example, Vector3.one gives a unit box.
        /// </summary>
        static GameObject MuiObject(string name, Transform parent, Vector3 at, Vector3 size)
        {
            var go = new GameObject(name);
            // The camera that BuildMui makes draws only this layer, so every object made here can
            // be seen by it.
            go.layer = LayerMask.NameToLayer("MUI");
            // Passing false keeps local values, so the localPosition set next is measured from the
            // parent.
            if (parent) go.transform.SetParent(parent, false);
            go.transform.localPosition = at;
            if (size != Vector3.zero) go.AddComponent<BoxCollider>().size = size;
            return go;
        }

        static TextMesh MuiText(string name, Transform parent, Vector3 at, string text)
        {
            // A text has a zero size and so no collider of its own; clicks land on whatever
            // collider holds it.
            var go = MuiObject(name, parent, at, Vector3.zero);
            var tm = go.AddComponent<TextMesh>();
            tm.text = text;
            tm.characterSize = 0.2f;
            go.AddComponent<MeshRenderer>();
            return tm;
        }

        /// <summary>A button: a collider on layer MUI with a label and one MUI_click_* action.</summary>
        static T MuiButton<T>(string name, Transform parent, Vector3 at) where T : Component
        {
            // The 0.8 by 0.8 by 0.2 box is the hit area, and the label is a child at its centre
            // showing the button's own name.
            var go = MuiObject(name, parent, at, new Vector3(0.8f, 0.8f, 0.2f));
            MuiText("Label", go.transform, Vector3.zero, name);
            // Returns the added component so the caller can set its fields; T picks which action
            // the button carries.
            return go.AddComponent<T>();
        }

        /// <summary>A text field: MUI_InputText reads its TextMesh (with MUI_setup_TextArea) in Awake, so the field is woken after it is set.</summary>
        static MUI_InputText MuiField(string name, Transform parent, Vector3 at, bool password)
        {
            var go = MuiObject(name, parent, at, new Vector3(4f, 0.6f, 0.2f));
            // If the object stayed active, AddComponent would run MUI_InputText's Awake at once,
            // with textMesh still unset.
            go.SetActive(false);
            // The field is 4 wide, so x = -1.9 starts the text just inside its left edge (-2). A
            // wrap width of 3.6 keeps the text within the collider.
            var tm = MuiText(name + "Text", go.transform, new Vector3(-1.9f, 0, 0), "");
            tm.gameObject.AddComponent<MUI_setup_TextArea>().W = 3.6f;
            var field = go.AddComponent<MUI_InputText>();
            field.textMesh = tm;
            field.passwordInput = password;
            go.SetActive(true);
            return field;
        }

        /// <summary>
        /// Objects that refer to each other are made first, and the fields linking them are set
        /// afterwards.
        /// </summary>
        static void BuildMui()
        {
            var camGo = MuiObject("MUI_Camera", null, new Vector3(0, 0, -10), Vector3.zero);
            var cam = camGo.AddComponent<Camera>();
            cam.orthographic = true;
            // Objects made with plain new GameObject, such as Settings, MUI_Sound, Music and Demo,
            // stay on the default layer, and this camera does not draw them.
            cam.cullingMask = LayerMask.GetMask("MUI");
            camGo.AddComponent<MUI_Input>();

            // MUI_Init loads the saved settings; it names no object, as the game's settings owner (TeamManager) is not here
            new GameObject("Settings").AddComponent<MUI_Init>();

            var soundGo = new GameObject("MUI_Sound");
            // With playOnAwake off, the source stays silent until a sound is played on it.
            soundGo.AddComponent<AudioSource>().playOnAwake = false;
            // Two entries with clips made only with a name: "click" at volume 0.8 and pitch 1, and
            // "open" at volume 0.5 and pitch 1.2.
            soundGo.AddComponent<MUI_Sound>().soundParam = new[]
            {
                new MUI_Sound.SoundParameters { clip = new AudioClip { name = "click" }, volume = 0.8f, pitch = 1f },
                new MUI_Sound.SoundParameters { clip = new AudioClip { name = "open" }, volume = 0.5f, pitch = 1.2f },
            };
            var music = new GameObject("Music");
            music.AddComponent<AudioSource>().playOnAwake = false;
            music.AddComponent<VolumeSetup>();

            // Screen has no collider. It parents the visible controls and is passed to the
            // keyboard button as hideScreen.
            Transform screen = MuiObject("Screen", null, Vector3.zero, Vector3.zero).transform;

            // the dialog window: four texts, two buttons, a picture
            Transform dialog = MuiObject("Dialog", screen, new Vector3(-4, -2, 0), Vector3.zero).transform;
            var dw = dialog.gameObject.AddComponent<MUI_DialogWindow>();
            dw.textMesh = new TextMesh[4];
            // The four texts are stacked 0.4 apart, from y = 1 down to y = 1 - 0.4·3 = -0.2. Only
            // the first is given a wrap width.
            for (int i = 0; i < 4; i++) dw.textMesh[i] = MuiText("DialogText" + i, dialog, new Vector3(-2, 1 - 0.4f * i, 0), "");
            dw.textMesh[0].gameObject.AddComponent<MUI_setup_TextArea>().W = 4f;
            // Two unit-box buttons sit at x = -1 and x = 1. The second starts inactive; the
            // ShowButton button below passes 1 to the dialog's ShowButton.
            dw.button = new[] { MuiObject("DialogButton0", dialog, new Vector3(-1, -1, 0), Vector3.one), MuiObject("DialogButton1", dialog, new Vector3(1, -1, 0), Vector3.one) };
            dw.button[1].SetActive(false);
            dw.picture = MuiObject("Picture", dialog, new Vector3(2, 0, 0), Vector3.zero);
            dw.picture.AddComponent<MeshRenderer>();

            var pulse = MuiObject("Pulse", screen, new Vector3(-7, -4, 0), Vector3.zero).AddComponent<MUI_effect_Pulse>();
            // The curve goes from 1 up to 1.2 at time 0.5 and back to 1, so it starts and ends at
            // the same value.
            pulse.scale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.2f), new Keyframe(1, 1));

            // the MUI_click_* actions
            var stop = MuiButton<MUI_click_CallFunction>("StopPulse", screen, new Vector3(-7, 4, 0));
            // The action gets the pulse's object and the method name as a string.
            stop.objectToCall = pulse.gameObject;
            stop.functionToCall = "StopPulse";
            var show = MuiButton<MUI_click_CallFunction_Int>("ShowButton", screen, new Vector3(-5, 4, 0));
            show.objectToCall = dialog.gameObject;
            show.functionToCall = "ShowButton";
            show.param = 1;
            var hello = MuiButton<MUI_click_CallFunction_SelfName>("Hello", screen, new Vector3(-3, 4, 0));
            hello.objectToCall = dialog.gameObject;
            hello.functionToCall = "SetText0";
            // Ads sets only sceneName, Website sets no fields, and Unset is given no object or
            // function.
            MuiButton<MUI_click_LoadScene>("Ads", screen, new Vector3(-1, 4, 0)).sceneName = "AdinCubeExample";
            MuiButton<MUI_click_OpenUrl>("Website", screen, new Vector3(1, 4, 0));
            MuiButton<MUI_click_CallFunction>("Unset", screen, new Vector3(3, 4, 0));

            // the slider of the menu sound level
            var slider = MuiObject("Slider", screen, new Vector3(0, 2, 0), Vector3.one);
            // Scaling the unit collider by 4 × 0.5 turns it into a 4 by 0.5 strip.
            slider.transform.localScale = new Vector3(4, 0.5f, 1);
            // The knob is made at the root, not under the slider, and is reached only through the
            // slider's square field.
            var knob = MuiObject("Knob", null, Vector3.zero, Vector3.zero);
            knob.AddComponent<MeshRenderer>();
            var s = slider.AddComponent<MUI_Slider>();
            s.square = knob.transform;
            s.val = (int)MUI_param.MasterSoundLevel;

            // text fields and the screen keyboard
            var name = MuiField("NameField", screen, new Vector3(-6, 0, 0), false);
            // The password field is not kept; nothing else links to it.
            MuiField("PasswordField", screen, new Vector3(-1, 0, 0), true);
            var label = MuiText("NameLabel", screen, new Vector3(-8, 0.6f, 0), "Name");

            // The keyboard is made outside Screen, so deactivating Screen does not deactivate it.
            // It starts inactive, so its children stay inactive in the hierarchy.
            var kbdGo = MuiObject("ScreenKeyboard", null, new Vector3(0, 0, -1), Vector3.zero);
            kbdGo.SetActive(false);
            var kbd = kbdGo.AddComponent<MUI_ScreenKeyboard>();
            kbd.inputLabel = MuiText("KeyboardLabel", kbdGo.transform, new Vector3(-4, 3.6f, 0), "");
            // MuiField activates this field, but under the inactive keyboard its Awake waits until
            // the keyboard is shown.
            kbd.inputText = MuiField("KeyboardField", kbdGo.transform, new Vector3(0, 3, 0), false);
            // There are 33 keys: 29 single characters, then four command keys.
            string[] keys = { "q", "w", "e", "r", "t", "y", "u", "i", "o", "p", "a", "s", "d", "f", "g", "h", "j", "k", "l", "z", "x", "c", "v", "b", "n", "m", ",", " ", ".",
                "SHIFT", "SYMBOLS", "BACKSPACE", "ENTER" };
            for (int i = 0; i < keys.Length; i++)
            {
                // Rows hold ten keys each: key i goes to x = -4.5 + i % 10 and y = 1.5 - i / 10.
                // For example, "a" (i = 10) lands at (-4.5, 0.5) and "BACKSPACE" (i = 31) at
                // (-3.5, -1.5).
                var key = MuiButton<MUI_click_CallFunction_SelfName>(keys[i], kbdGo.transform, new Vector3(-4.5f + (i % 10), 1.5f - (i / 10), 0));
                key.objectToCall = kbdGo;
                key.functionToCall = "OnKeyPressed";
                // Only SHIFT gets an Icon child, which has no collider or renderer.
                if (keys[i] == "SHIFT") MuiObject("Icon", key.transform, Vector3.zero, Vector3.zero);
            }
            var showKbd = MuiButton<MUI_Show_ScreenKeyboard>("KeyboardButton", screen, new Vector3(5, 0, 0));
            // Links the keyboard to the name field, its label and the Screen root.
            showKbd.keyboard = kbd;
            showKbd.inputField = name;
            showKbd.inputLabel = label;
            showKbd.hideScreen = screen.gameObject;

            // a translated, re-broken text that CheckTexts steps through
            var tips = MuiText("Tips", screen, new Vector3(3, -2, 0), "tip1");
            tips.gameObject.AddComponent<MUI_setup_Translate>();
            tips.gameObject.AddComponent<MUI_setup_TextArea>().W = 4f;
            // The starting text "tip1" is the prefix "tip" followed by min. The Translate,
            // TextArea and CheckTexts components all sit on the same object.
            var check = tips.gameObject.AddComponent<CheckTexts>();
            check.text = "tip";
            check.min = 1;
            check.max = 3;

            var anchor = MuiObject("Anchor", screen, new Vector3(6, -4, 0), Vector3.zero);
            anchor.AddComponent<MeshRenderer>();
            // The anchor has a renderer but no collider.
            anchor.AddComponent<MUI_setup_Anchor>();
            var title = MuiText("Title", screen, new Vector3(0, -4, 0), "Settings");
            // The orange colour (1, 0.5, 0) is set before MUI_setup_FontColor is added.
            title.color = new Color(1f, 0.5f, 0f, 1f);
            title.gameObject.AddComponent<MUI_setup_FontColor>();
            // Demo is on the default layer, and its DemoScript gets a new, empty GUISkin.
            new GameObject("Demo").AddComponent<DemoScript>().guiSkin = new GUISkin();
        }
    }
}
