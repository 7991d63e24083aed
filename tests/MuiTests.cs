/*
 * Drives the MUI demo and mission scenes through screen input and checks what the MUI code does in
 * response. It covers press messages, dragging, zoom, sliders, click actions, saved settings,
 * sound, text fields, the screen keyboard, dialogs, pulses, screen orientation and translated
 * tips. Helpers turn object names and world points into screen points and wait a fixed number of
 * frames after each input so its messages are handled. MuiRecorder is attached to an object to
 * record which MUI messages reach it. Dispose restores the screen size and resets MUI_data, both
 * of which tests change.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Notes the MUI messages that reach its object.</summary>
    public class MuiRecorder : MonoBehaviour
    {
        /// <summary>
        /// Messages are recorded in the order they arrive, so tests compare whole sequences.
        /// </summary>
        public readonly List<string> got = new List<string>();
        /// <summary>
        /// Unity delivers messages by method name, so these private methods still receive them.
        /// </summary>
        void Down() { got.Add("Down"); }
        void Up() { got.Add("Up"); }
        void Click() { got.Add("Click"); }
        void MoveSlider() { got.Add("MoveSlider"); }
    }

    public class MuiTests : GameTest
    {
        static GameObject Find(string name) { return GameObject.Find(name); }
        /// <summary>
        /// Asserts the driver found the object (the name is the failure message), then waits 4
        /// frames so press, release and click all arrive.
        /// </summary>
        static void Tap(string name) { Assert.True(Driver.Tap(Find(name)), name); Frames(4); }
        static void Key(KeyCode k) { Driver.Key(k); Frames(3); }
        static void Type(string s) { Driver.Type(s); Frames(2); }
        static Vector2 At(Vector3 world) { return Camera.allCameras[0].WorldToScreenPoint(world); }
        /// <summary>
        /// .Value throws if the object has no point on screen.
        /// </summary>
        static Vector2 At(string name) { return Driver.ScreenPointOf(Find(name)).Value; }
        static Touch Finger(int id, Vector2 at, TouchPhase phase, Vector2 delta = default(Vector2))
        {
            return new Touch { fingerId = id, position = at, phase = phase, deltaPosition = delta };
        }

        public override void Dispose()
        {
            // Puts back the landscape size and the MUI data tests alter.
            Screen.SetResolution(1280, 720, true);
            MUI_data.Init();
            base.Dispose();
        }

        [Fact]
        public void TapSendsDownUpClickAndAReleaseAfterADragAwayIsNoClick()
        {
            Load("MUI");
            var rec = Find("DialogButton0").AddComponent<MuiRecorder>();
            Tap("DialogButton0");
            Assert.Equal(new[] { "Down", "Up", "Click" }, rec.got);

            rec.got.Clear();
            // A press, a 200-pixel move away and a release give Down and Up but no Click. The move
            // sets drag, and the release clears it.
            Vector2 p = At("DialogButton0");
            Driver.MouseDown(p);
            Frames(1);
            Driver.MouseMove(p + new Vector2(0, 200));
            Frames(1);
            Assert.True(MUI_Input.drag);
            Driver.MouseUp(p + new Vector2(0, 200));
            Frames(2);
            Assert.Equal(new[] { "Down", "Up" }, rec.got);
            Assert.False(MUI_Input.drag);
            NoErrors();
        }

        [Fact]
        public void WheelAndTwoFingersZoom()
        {
            Load("MUI");
            // A wheel step sets zoom for one frame only, with zoomVal 1 to three decimals; the
            // next frame clears it.
            Driver.Wheel(0.2f);
            Frames(1);
            Assert.True(MUI_Input.zoom);
            Assert.Equal(1f, MUI_Input.zoomVal, 3);
            Frames(1);
            Assert.False(MUI_Input.zoom);

            // Two fingers 100 px apart start a zoom; spreading them to 200 px gives a positive
            // zoomVal; lifting both ends it.
            Driver.Touches(Finger(0, new Vector2(600, 300), TouchPhase.Began), Finger(1, new Vector2(700, 300), TouchPhase.Began));
            Frames(1);
            Assert.True(MUI_Input.zoom);
            Driver.Touches(Finger(0, new Vector2(550, 300), TouchPhase.Moved, new Vector2(-50, 0)), Finger(1, new Vector2(750, 300), TouchPhase.Moved, new Vector2(50, 0)));
            Frames(1);
            Assert.True(MUI_Input.zoomVal > 0f);
            Driver.Touches();
            Frames(2);
            Assert.False(MUI_Input.zoom);
            NoErrors();
        }

        [Fact]
        public void SecondFingerReleasesThePressedSliderAndItsMoves()
        {
            Load("MUI");
            var rec = Find("Slider").AddComponent<MuiRecorder>();
            Vector2 p = At("Slider");
            // The finger press reaches the slider as Down only.
            Driver.MouseMove(p);
            Driver.Touches(Finger(0, p, TouchPhase.Began));
            Frames(1);
            Assert.Equal(new[] { "Down" }, rec.got);

            // A second finger makes the slider receive Up and clears MUI_Input.MUIObject.
            Driver.Touches(Finger(0, p, TouchPhase.Stationary), Finger(1, p + new Vector2(300, 0), TouchPhase.Began));
            Frames(1);
            Assert.Equal(new[] { "Down", "Up" }, rec.got);
            Assert.Null(MUI_Input.MUIObject);

            // one finger left, dragging over the slider: nothing is pressed, so nothing moves
            Driver.Touches(Finger(0, p, TouchPhase.Moved));
            Frames(1);
            // The 100 px move counts as a drag, yet no MoveSlider is recorded.
            Driver.Touches(Finger(0, p + new Vector2(100, 0), TouchPhase.Moved, new Vector2(100, 0)));
            Frames(1);
            Assert.True(MUI_Input.drag);
            Assert.Equal(new[] { "Down", "Up" }, rec.got);
            Driver.Touches();
            Frames(2);
            NoErrors();
        }

        [Fact]
        public void ClickActionsCallLoadOpenAndComplainWithoutTarget()
        {
            Load("MUI");
            // Hello writes its text into the dialog, and ShowButton activates the second button.
            Tap("Hello");
            Assert.Equal("Hello", Find("DialogText0").GetComponent<TextMesh>().text);
            Tap("ShowButton");
            Assert.True(Find("DialogButton1").activeSelf);

            Tap("Website");
            // The Website button opens exactly its configured url, once.
            Assert.Equal(new[] { Find("Website").GetComponent<MUI_click_OpenUrl>().url }, Application.OpenedUrls);
            NoErrors();
            // A click action with no target logs a message instead of failing.
            Tap("Unset");
            Assert.True(Logged("MUI:  no object to call"));
            Debug.Lines.Clear();
            // The Ads button switches to the named scene.
            Tap("Ads");
            Assert.Equal("AdinCubeExample", Engine.ActiveScene);
        }

        [Fact]
        public void MissionSeedsTheSettingsOnceThenLoadsTheSavedOnesAtTheNextStart()
        {
            // In the mission scene, tapping EffectsLevel stores parameter 1 between 0.2 and 0.8,
            // and SaveSettings writes it out.
            Load("mission");
            Assert.True(MUI_data.CanLoad());
            Tap("Info");
            Tap("EffectsLevel");
            float level = MUI_data.GetFloat(1);
            Assert.InRange(level, 0.2f, 0.8f);
            Tap("SaveSettings");
            PlayerPrefs.SetInt("MUI_on6", 0);
            PlayerPrefs.Save();

            // Init and a fresh PlayerPrefs load act as a new start; the saved level must come back
            // unchanged.
            MUI_data.Init();
            PlayerPrefs.Load();
            Load("mission");
            Assert.Equal(level, MUI_data.GetFloat(1));
            Tap("Info");
            // The knob sits at -0.4 + 0.8 * level; for example, level 0.5 puts it at x 0.
            Assert.Equal(-0.4f + 0.8f * level, Find("EffectsKnob").transform.localPosition.x, 3);
            Tap("Spot2");
            // Picking Spot2 and then Recruit1 must place a soldier on that spot.
            Tap("Recruit1");
            Assert.NotNull(TeamManager.instance.GetSoldierOnSpot(Find("Spot2")));
            NoErrors();
        }

        [Fact]
        public void SliderStoresWhereItIsTappedAndFollowsADrag()
        {
            Load("MUI");
            // A tap in the middle stores 0.5 and centres the knob at x 0.
            Driver.Tap(Find("Slider"));
            Frames(3);
            Assert.Equal(0.5f, MUI_data.GetFloat(2), 3);
            Assert.Equal(0f, Find("Knob").transform.localPosition.x, 3);

            // slider spans x -2..2 in the world; the knob's track is 80% of it
            Driver.MouseDown(At(new Vector3(0.8f, 2, 0)));
            Frames(1);
            Driver.MouseUp(At(new Vector3(0.8f, 2, 0)));
            Frames(2);
            // The track runs from -1.6 to 1.6, so x 0.8 gives (0.8 + 1.6) / 3.2 = 0.75.
            Assert.Equal(0.75f, MUI_data.GetFloat(2), 2);

            Driver.MouseDown(At(new Vector3(0, 2, 0)));
            Frames(1);
            Driver.MouseMove(At(new Vector3(-1.9f, 2, 0)));
            Frames(2);
            // Dragging to x -1.9 passes the track's end at -1.6, so the value clamps to 0 and the
            // knob rests at -0.4.
            Assert.Equal(0f, MUI_data.GetFloat(2), 3);
            Assert.Equal(-0.4f, Find("Knob").transform.localPosition.x, 3);
            Driver.MouseUp(At(new Vector3(-1.9f, 2, 0)));
            Frames(2);
            NoErrors();
        }

        [Fact]
        public void SoundPlaysOnlyWhenOnAtTheMasterLevel()
        {
            Load("MUI");
            AudioSource.Played.Clear();
            // With the master level at 0.5, only Play(1) is recorded, as clip "open" at volume
            // 0.25 with pitch 1.2; Play(7) adds nothing.
            MUI_data.SetFloat((int)MUI_param.MasterSoundLevel, 0.5f);
            MUI_Sound.Play(1);
            MUI_Sound.Play(7);
            Assert.Equal(new[] { ("open", 0.25f) }, AudioSource.Played);
            Assert.Equal(1.2f, Find("MUI_Sound").GetComponent<AudioSource>().pitch);

            // Once sound is switched off in the saved prefs and reloaded, Play(0) adds nothing, so
            // the list still holds one entry.
            PlayerPrefs.SetInt("MUI_on" + (int)MUI_param.Sound, 0);
            MUI_data.Load();
            MUI_Sound.Play(0);
            Assert.Single(AudioSource.Played);
            NoErrors();
        }

        [Fact]
        public void InputTextEditsScrollsMasksAndClosesOnATapElsewhere()
        {
            Load("MUI");
            var field = Find("NameField").GetComponent<MUI_InputText>();
            var shown = Find("NameFieldText").GetComponent<TextMesh>();
            Tap("NameField");
            // "hello" leaves the cursor at 5. Two lefts bring it to 3, and X gives "helXlo". Home
            // and A give "AhelXlo" with the cursor at 1. Delete removes h. End and backspace
            // remove o, leaving "AelXl".
            Type("hello");
            Key(KeyCode.LeftArrow);
            Key(KeyCode.LeftArrow);
            Type("X");
            Key(KeyCode.Home);
            Type("A");
            Key(KeyCode.Delete);
            Key(KeyCode.End);
            Type("\b");
            Assert.Equal("AelXl", field.GetText());
            Assert.Equal("AelXl", shown.text);
            // Enter ends editing and removes the cursor object.
            Type("\n");
            Assert.Null(Find("Cursor"));

            // 0.1 wide characters in a 3.6 wide field: the end is in view, then the start after Home
            string longText = string.Concat(Enumerable.Range(0, 50).Select(i => (char)('a' + i % 26)));
            field.text = "";
            Tap("NameField");
            Type(longText);
            Assert.True(shown.text.Length <= 36 && longText.EndsWith(shown.text));
            Key(KeyCode.Home);
            Assert.True(longText.StartsWith(shown.text) && shown.text.Length <= 36);

            Tap("PasswordField");
            Type("secret");
            // The password field shows one asterisk per character but keeps the real text.
            Assert.Equal("******", Find("PasswordFieldText").GetComponent<TextMesh>().text);
            Assert.Equal("secret", Find("PasswordField").GetComponent<MUI_InputText>().GetText());
            // Tapping elsewhere closes the field, so the later "zz" reaches no field.
            Tap("DialogButton0");
            Assert.Null(Find("Cursor"));
            Type("zz");
            Assert.Equal("secret", Find("PasswordField").GetComponent<MUI_InputText>().GetText());
            NoErrors();
        }

        [Fact]
        public void ScreenKeyboardTypesIntoTheField()
        {
            Load("MUI");
            Find("NameField").GetComponent<MUI_InputText>().text = "ab";
            // The keyboard hides the Screen object, labels itself with the field's name and starts
            // from the field's text.
            Tap("KeyboardButton");
            Assert.Null(Find("Screen"));
            Assert.Equal("Name", Find("KeyboardLabel").GetComponent<TextMesh>().text);
            Assert.Equal("ab", Find("KeyboardField").GetComponent<MUI_InputText>().GetText());
            Tap("c");
            Tap("SHIFT");
            Assert.Equal("D", Find("d").GetComponentInChildren<TextMesh>().text);
            Tap("d");
            Tap("SYMBOLS");
            Tap("q");
            Tap("SHIFT");
            // Whatever this q types, BACKSPACE erases it, so the field ends as "abcD1 E".
            Tap("q");
            Tap("BACKSPACE");
            Tap("SYMBOLS");
            Tap(" ");
            Tap("e");
            Assert.Equal("abcD1 E", Find("KeyboardField").GetComponent<MUI_InputText>().GetText());
            // ENTER closes the keyboard and writes its text back into NameField.
            Tap("ENTER");
            Assert.Null(Find("ScreenKeyboard"));
            Assert.Equal("abcD1 E", Find("NameField").GetComponent<MUI_InputText>().GetText());
            NoErrors();
        }

        [Fact]
        public void DialogWindowSetsTextsButtonsAndPicture()
        {
            Load("MUI");
            var dialog = Find("Dialog");
            // Eleven words wrap into two lines of at most 40 characters.
            dialog.SendMessage("SetText0", "one two three four five six seven eight nine ten eleven");
            dialog.SendMessage("SetText3", "last");
            Assert.Equal("last", Find("DialogText3").GetComponent<TextMesh>().text);
            string[] lines = Find("DialogText0").GetComponent<TextMesh>().text.Split('\n');
            Assert.True(lines.Length == 2 && lines.All(l => l.Length <= 40));

            dialog.SendMessage("ShowButton", 1);
            dialog.SendMessage("HideButton", 0);
            // Out-of-range button numbers, 5 and -1, change nothing and log no error.
            dialog.SendMessage("ShowButton", 5);
            dialog.SendMessage("HideButton", -1);
            Assert.True(Find("DialogButton1") && !Find("DialogButton0"));
            var mat = new Material((Shader)null);
            dialog.SendMessage("SetPictureMaterial", mat);
            // The picture gets the very material instance passed in.
            Assert.Same(mat, Find("Picture").GetComponent<Renderer>().sharedMaterial);
            NoErrors();
        }

        [Fact]
        public void PulseScalesAlongItsCurveAndStopRestores()
        {
            Load("MUI");
            var pulse = Find("Pulse");
            Run(1.5f);
            // At 1.5 s the pulse is near scale 1.2. StopPulse restores scale one, and StartPulse
            // makes it grow again past 1.05 within 0.7 s.
            Assert.Equal(1.2f, pulse.transform.localScale.x, 1);
            Tap("StopPulse");
            Run(0.5f);
            Assert.Equal(Vector3.one, pulse.transform.localScale);
            pulse.SendMessage("StartPulse");
            Run(0.7f);
            Assert.True(pulse.transform.localScale.x > 1.05f);
        }

        [Fact]
        public void AnchorFontColorAndDemoFollowTheScreen()
        {
            Load("MUI");
            Assert.Equal(8f, Find("Anchor").transform.localPosition.x, 3);
            // The anchor object's renderer is switched off, so it is not drawn.
            Assert.False(Find("Anchor").GetComponent<Renderer>().enabled);
            Assert.Equal(new Color(1f, 0.5f, 0f, 1f), Find("Title").GetComponent<Renderer>().material.GetColor("_Color"));
            Assert.Equal(540f, Item("Click Here").Rect.x);
        }

        [Fact]
        public void MuiScreenStaysLandscapeOnceSeen()
        {
            // The first read fixes the size at 1280x720, and a later portrait resolution still
            // reports landscape.
            Screen.SetResolution(1280, 720, true);
            Assert.Equal(1280, MUI_Screen.width);
            Screen.SetResolution(720, 1280, true);
            Assert.Equal(1280, MUI_Screen.width);
            Assert.Equal(720, MUI_Screen.height);
        }

        [Fact]
        public void CheckTextsWrapsAndTranslates()
        {
            // In this C# literal, tip2's \\n becomes a backslash and n in the stored text, which
            // the tips show as a line break.
            PlayerPrefs.SetString("locEN", "tip1=First tip\ntip2=Second\\ntip\ntip3=Third tip, which is long enough to need a second line");
            Trl.Init();
            Load("MUI");
            var tips = Find("Tips");
            Assert.Equal("First tip", tips.GetComponent<TextMesh>().text);
            tips.SendMessage("Previous");
            // Previous from the first tip wraps round to the last one, which is broken after 39
            // characters.
            Assert.Equal("Third tip, which is long enough to need\na second line", tips.GetComponent<TextMesh>().text);
            tips.SendMessage("Next");
            Assert.Equal("First tip", tips.GetComponent<TextMesh>().text);
            tips.SendMessage("Next");
            // "\n" in a text is a line break
            Assert.Equal("Second\ntip", tips.GetComponent<TextMesh>().text);
            NoErrors();
            // Drops the translation and refreshes so later tests see none of these tips.
            PlayerPrefs.DeleteKey("locEN");
            Trl.Refresh();
        }
    }
}
