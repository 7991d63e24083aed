/*
 * Tests the menu Button component and the gaze menu through the input driver. Presses counts the
 * "[menu] Pressed n" log lines for the function number n that a button sends. At turns a button
 * into a screen point for mouse events, Tap taps a button and runs three frames so the press can
 * resolve, and Gaze faces the Head toward a named object and waits 2.2 seconds. The checks cover
 * press scaling and cancelling, lock and disable, translated labels and grid layout, the dialog
 * with its screen fade and camera move, the back key and the gaze cursor fill.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ButtonTests : GameTest
    {
        /// <summary>
        /// The match is exact, so presses of function 14 never count as presses of function 1.
        /// </summary>
        static int Presses(int n) { return Debug.Lines.Count(l => l.text == "[menu] Pressed " + n); }
        static Vector2 At(string name) { return Driver.ScreenPointOf(GameObject.Find(name)).Value; }
        static void Tap(string name) { Driver.Tap(GameObject.Find(name)); Frames(3); }

        [Fact]
        public void PressShrinksAndClicksReleaseSendsItsFunctionDragCancels()
        {
            AudioSource.Played.Clear();
            Load("Buttons");
            Transform play = GameObject.Find("Play").transform;
            Vector2 p = At("Play");
            Driver.MouseDown(p);
            Frames(1);
            // A press shrinks the button to 0.9 and plays the click sound; the release restores
            // scale 1 and sends exactly one press.
            Assert.Equal(0.9f, play.localScale.x, 3);
            Assert.Contains(AudioSource.Played, s => s.clip == "click");
            Driver.MouseUp(p);
            Frames(1);
            Assert.Equal(1f, play.localScale.x, 3);
            Assert.Equal(1, Presses(1));

            Driver.MouseDown(p);
            Frames(1);
            // Dragging 200 pixels off the button cancels the press: the scale returns to 1 before
            // the release, and the release sends nothing.
            Driver.MouseMove(p + new Vector2(0, 200));
            Frames(2);
            Assert.Equal(1f, play.localScale.x, 3);
            Driver.MouseUp(p);
            Frames(2);
            Assert.Equal(1f, play.localScale.x, 3);
            Assert.Equal(1, Presses(1));
            NoErrors();
        }

        [Fact]
        public void LockHoldsBackPressesUntilUnlockOrASecondAndDisableGreysAndBlocks()
        {
            Load("Buttons");
            // A tap while locked is dropped, not queued: the count is still one after Unlock and
            // the next tap.
            Button.Lock();
            Tap("Play");
            Assert.Equal(0, Presses(1));
            Button.Unlock();
            Tap("Play");
            Assert.Equal(1, Presses(1));
            Button.Lock();
            // A lock lapses on its own after about a second, so this tap gets through 1.1 seconds
            // later without Unlock.
            Run(1.1f);
            Tap("Play");
            Assert.Equal(2, Presses(1));

            var play = GameObject.Find("Play");
            // Keeps the label colour so the test can check that Enable restores it.
            Color label = play.GetComponent<Button>().textMesh.color;
            // Disable shows the PlayLock object, halves the material's red and turns the label
            // black at 0.4 alpha; a later tap neither shrinks the button nor sends a press.
            play.SendMessage("Disable");
            Assert.True(GameObject.Find("PlayLock").activeSelf);
            Assert.Equal(0.5f, play.GetComponent<Renderer>().material.color.r);
            Assert.Equal(new Color(0f, 0f, 0f, 0.4f), play.GetComponent<Button>().textMesh.color);
            Tap("Play");
            Assert.Equal(1f, play.transform.localScale.x, 3);
            Assert.Equal(2, Presses(1));
            play.SendMessage("Enable");
            // Enable removes the lock object, so Find returns null for it.
            Assert.Null(GameObject.Find("PlayLock"));
            Assert.Equal(1f, play.GetComponent<Renderer>().material.color.r);
            Assert.Equal(label, play.GetComponent<Button>().textMesh.color);
            Tap("Play");
            Assert.Equal(3, Presses(1));
            NoErrors();
        }

        [Fact]
        public void LabelsAreTranslatedAndTheGridIsLaidOutWithItsFunctions()
        {
            Load("Buttons");
            // The translation table is stored under "locEN" as KEY=value lines and reloaded with
            // Trl.Refresh; it is deleted again at the end so the rest of the run sees no table.
            PlayerPrefs.SetString("locEN", "PLAY=Spielen\nNEW=Neu");
            Trl.Refresh();
            var play = GameObject.Find("Play").GetComponent<Button>();
            play.Translate();
            play.SetText2("NEW");
            Assert.Equal("Spielen", play.textMesh.text);
            Assert.Equal("Neu", play.textMesh2.text);
            // Text set without translation is still a key that a later Translate maps, so "PLAY"
            // becomes "Spielen" again.
            play.SetTextNoTranslate("PLAY");
            play.Translate();
            Assert.Equal("Spielen", play.textMesh.text);
            PlayerPrefs.DeleteKey("locEN");
            Trl.Refresh();

            Assert.Equal(new Vector3(0, -1, 0), GameObject.Find("Level5").transform.position);
            Assert.Equal(new Vector3(-3, 0, 0), GameObject.Find("Level1").transform.position);
            Assert.Equal("Level 5", GameObject.Find("Level5").GetComponent<Button>().textMesh.text);
            Tap("Level5");
            // Level5 sends function 14, not 5, so the function number does not follow the label.
            Assert.Equal(1, Presses(14));
            NoErrors();
        }

        [Fact]
        public void DialogFillsFadesOutAndInLockedAndRestoresTheCamera()
        {
            Load("Buttons");
            Transform cam = Camera.main.transform;
            Tap("Info");
            // Opening the dialog removes the Buttons object and moves the camera up to y 50, where
            // the dialog text, description and OK label are filled in.
            Assert.Null(GameObject.Find("Buttons"));
            Assert.Equal(new Vector3(0, 50, -10), cam.position);
            Assert.Equal("Info", GameObject.Find("Text").GetComponent<TextMesh>().text);
            Assert.Equal("Press OK or Back", GameObject.Find("TextD").GetComponent<TextMesh>().text);
            Assert.Equal("OK", GameObject.Find("ButtonOKLabel").GetComponent<TextMesh>().text);

            var fade = cam.GetComponent<ScreenFade>();
            Tap("ButtonOK");
            // At 0.2 seconds after OK the fade is midway and buttons are locked. At 0.35 seconds
            // the dialog is gone, the camera is back and the lock is cleared while the fade is
            // still over half. By 0.75 seconds the fade is fully gone.
            Run(0.2f);
            Assert.True(Button.locked);
            Assert.InRange(fade.alpha, 0.5f, 0.99f);
            Run(0.15f);
            Assert.False(Button.locked);
            Assert.InRange(fade.alpha, 0.5f, 1f);
            Assert.NotNull(GameObject.Find("Buttons"));
            Assert.Null(GameObject.Find("Dialog"));
            Assert.Equal(new Vector3(0, 0, -10), cam.position);
            Run(0.4f);
            Assert.Equal(0f, fade.alpha);
            NoErrors();
        }

        [Fact]
        public void BackKeyClosesTheDialogOncePerPress()
        {
            Load("Buttons");
            Tap("Info");
            // Holding Escape closes the dialog only once: a dialog reopened while the key is still
            // held stays open, and it takes a release and a fresh press to close it.
            Driver.Hold(KeyCode.Escape);
            Run(0.5f);
            Assert.Null(GameObject.Find("Dialog"));
            Tap("Info");
            Run(0.5f);
            Assert.NotNull(GameObject.Find("Dialog"));
            Driver.Release(KeyCode.Escape);
            Driver.Key(KeyCode.Escape);
            Run(0.5f);
            Assert.Null(GameObject.Find("Dialog"));
            NoErrors();
        }

        static void Gaze(string name) { GameObject.Find("Head").SendMessage("Face", name); Run(2.2f); }

        [Fact]
        public void GazeFillsTheCursorAndMovesBetweenScreens()
        {
            Load("GazeMenu");
            Transform inner = GameObject.Find("CursorInner").transform;
            Run(1f);
            // After one second of gaze the inner cursor is about half grown, and the screen
            // switches only once the gaze passes two seconds.
            Assert.InRange(inner.localScale.x, 0.4f, 0.6f);
            Assert.Null(GameObject.Find("OptionsScreen"));
            Run(1.2f);
            Assert.Null(GameObject.Find("MainScreen"));
            Assert.NotNull(GameObject.Find("OptionsScreen"));

            Transform head = GameObject.Find("Head").transform;
            // Turning the head to identity looks away from every button, so the cursor goes away;
            // the log check over the whole test also shows that switching screens sent no menu
            // command.
            head.rotation = Quaternion.identity;
            Run(2.5f);
            Assert.Null(GameObject.Find("Cursor"));
            Assert.Equal(0, Debug.Lines.Count(l => l.text.StartsWith("[menu]")));
            NoErrors();
        }

        [Fact]
        public void GazeButtonsSendTheirCommandSetTheirCheckboxAndLoadTheirScene()
        {
            Load("GazeMenu");
            Gaze("Options");
            Assert.NotNull(GameObject.Find("EasyCheck"));
            Assert.Null(GameObject.Find("HardCheck"));
            // Gazing at Hard sends function 2 and moves the checkmark from Easy to Hard.
            Gaze("Hard");
            Assert.Equal(1, Presses(2));
            Assert.NotNull(GameObject.Find("HardCheck"));
            Assert.Null(GameObject.Find("EasyCheck"));
            Gaze("Back");
            Assert.NotNull(GameObject.Find("MainScreen"));
            // Gazing at Start loads the Buttons scene.
            Gaze("Start");
            Assert.Equal("Buttons", Engine.ActiveScene);
            NoErrors();
        }
    }
}
