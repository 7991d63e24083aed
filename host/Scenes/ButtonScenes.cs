// The buttons area's scenes: the 3D Buttons with a ButtonManager grid and a DialogWindow under a camera
// with its screen fade ("Buttons"), the gaze menu ("GazeMenu"), the small components
// ("SmallComponents") and the exit scene ("Exit").
using System.Linq;
using StandIn;
using UnityEngine;

namespace Host
{
    /// <summary>The host's receiver of the buttons' functions: logs each, and opens the dialog.</summary>
    public class ButtonSceneMenu : MonoBehaviour
    {
        /// <summary>
        /// Filled by BuildButtons once the dialog exists; GazeMenu leaves it unset, and its buttons
        /// name only Pressed.
        /// </summary>
        public DialogWindow dialog;

        /// <summary>
        /// Logs the number each button passes: 1 for Play, 10 to 15 for the level grid, and 1 or 2
        /// for Easy and Hard in the gaze menu.
        /// </summary>
        void Pressed(int n) { Debug.Log("[menu] Pressed " + n); }

        /// <summary>
        /// Reached from Info with n = 2. The dialog is activated before Setup runs, and Setup gets
        /// the dialog's own object with "Hide" and the same n.
        /// </summary>
        void OpenDialog(int n)
        {
            dialog.SafeCameraPos();
            dialog.gameObject.SetActive(true);
            dialog.Setup("Info", "Press OK or Back", "OK", dialog.gameObject, "Hide", n);
        }
    }

    /// <summary>Stands in for the headset's tracking: turns the head to face an object (msg Head Face NAME).</summary>
    public class Head : MonoBehaviour
    {
        /// <summary>
        /// The name must belong to an active object, since GameObject.Find returns null for
        /// inactive ones and the transform access then throws.
        /// </summary>
        void Face(string name) { transform.LookAt(GameObject.Find(name).transform); }
    }

    public static partial class Scenes
    {
        /// <summary>
        /// Exit gets no camera: its builder makes only the Exitting object.
        /// </summary>
        static partial void RegisterButtonScenes()
        {
            Engine.RegisterScene("Buttons", BuildButtons);
            Engine.RegisterScene("GazeMenu", BuildGazeMenu);
            Engine.RegisterScene("SmallComponents", BuildSmallComponents);
            Engine.RegisterScene("Exit", () => Make("Exit", typeof(Exitting)));
        }

        /// <summary>Children are made inactive, given their fields, then woken, so Awake sees the fields.</summary>
        static GameObject Child(string name, Transform parent, Vector3 localPos)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // With worldPositionStays false, the next localPosition is taken relative to the
            // parent; with no parent the object stays at the root and localPosition is its world
            // position.
            if (parent) go.transform.SetParent(parent, false);
            go.transform.localPosition = localPos;
            // Returned inactive; the caller must call SetActive(true) or the object never wakes.
            return go;
        }

        static TextMesh Text(string name, Transform parent, string text, Vector3 localPos)
        {
            var go = Child(name, parent, localPos);
            var tm = go.AddComponent<TextMesh>();
            tm.text = text;
            // Under an inactive parent, as in MakeButton, the text is active only in itself and
            // wakes when the parent is activated.
            go.SetActive(true);
            return tm;
        }

        /// <summary>A 3D Button: collider, renderer, a label, a second label and a lock icon.</summary>
        static Button MakeButton(string name, Transform parent, Vector3 localPos, string label, GameObject receiver, string fun, int param, bool secondLabel = false)
        {
            var go = Child(name, parent, localPos);
            // Collider size in local units: 2.5 wide, 0.8 high, 0.2 deep.
            go.AddComponent<BoxCollider>().size = new Vector3(2.5f, 0.8f, 0.2f);
            go.AddComponent<MeshRenderer>();
            var b = go.AddComponent<Button>();
            // The label sits 0.2 towards negative z from the button's centre.
            b.textMesh = Text(name + "Label", go.transform, label, new Vector3(0, 0, -0.2f));
            // Only Play asks for the second label; it starts empty and sits 0.3 below the first.
            if (secondLabel) b.textMesh2 = Text(name + "Label2", go.transform, "", new Vector3(0, -0.3f, -0.2f));
            // Child leaves the lock inactive and nothing here activates it, so every button starts
            // without its lock shown.
            b.lockGO = Child(name + "Lock", go.transform, Vector3.zero);
            // Receiver, function name and parameter are set while the button is inactive; the
            // LevelButton template and ButtonOK pass a null receiver.
            b.SetParentFunParam(receiver, fun, param);
            // Activating the button wakes it together with its labels, which were already active
            // in themselves.
            go.SetActive(true);
            return b;
        }

        static Camera SceneCamera(string name)
        {
            // Buttons and SmallComponents keep the name "Main Camera"; GazeMenu names it "Head",
            // so msg Head Face NAME finds it.
            Camera cam = MainCamera();
            cam.name = name;
            return cam;
        }

        static void ClickSound()
        {
            var sound = Child("Sound", null, Vector3.zero);
            sound.AddComponent<AudioSource>();
            // One sound entry: a clip named "click" at full volume and normal pitch. The
            // AudioSource is added first, so it is already there when MUI_Sound wakes at
            // activation.
            sound.AddComponent<MUI_Sound>().soundParam = new[] { new MUI_Sound.SoundParameters { clip = new AudioClip { name = "click" }, volume = 1f, pitch = 1f } };
            sound.SetActive(true);
        }

        static void BuildButtons()
        {
            Camera cam = SceneCamera("Main Camera");
            cam.gameObject.AddComponent<MUI_Input>();
            cam.gameObject.AddComponent<ScreenFade>();
            ClickSound();
            // Menu receives Play, Info and the six level buttons.
            var menu = Make("Menu", typeof(ButtonSceneMenu));
            var buttons = new GameObject("Buttons");
            // Play sits one unit above Info and passes 1 to Pressed; Info passes 2 to OpenDialog.
            MakeButton("Play", buttons.transform, new Vector3(0, 3, 0), "PLAY", menu, "Pressed", 1, true);
            MakeButton("Info", buttons.transform, new Vector3(0, 2, 0), "INFO", menu, "OpenDialog", 2);

            // The grid: a placeholder prefab out of sight, laid out by ButtonManager.
            Button prefab = MakeButton("LevelButton", null, new Vector3(0, -1000, 0), "", null, "Pressed", 0);
            // The template stays active 1000 units below, with no receiver; Generate is given it,
            // an origin of (-3, 0, 0), a (3, -1) vector and the counts 3 and 6.
            var grid = Make("Levels", typeof(ButtonManager)).GetComponent<ButtonManager>();
            grid.Generate(new Vector3(-3, 0, 0), new Vector2(3, -1), 3, 6, prefab.gameObject);
            // Indices 0 to 5 match the 6 passed to Generate: index 0 becomes "Level 1", passes 10
            // and is named Level1; index 5 becomes "Level 6", passes 15 and is named Level6.
            for (int i = 0; i < 6; i++)
            {
                grid.SetText(i, "Level " + (i + 1));
                grid.SetParentFunParam(i, menu, "Pressed", 10 + i);
                // The new names let tap Level1 and the like find each button through
                // GameObject.Find.
                grid.GetButton(i).name = "Level" + (i + 1);
            }

            // The dialog under the camera: ButtonOK, Text and TextD.
            var dialog = Child("Dialog", cam.transform, new Vector3(0, 0, 5));
            // ButtonOK starts with an empty label, no receiver and no function name.
            MakeButton("ButtonOK", dialog.transform, new Vector3(0, -1.5f, 0), "", null, "", 0);
            Text("Text", dialog.transform, "", new Vector3(0, 1, 0));
            Text("TextD", dialog.transform, "", Vector3.zero);
            // DialogWindow is added while the dialog is inactive, so buttons is assigned before it
            // wakes.
            var window = dialog.AddComponent<DialogWindow>();
            // buttons is the root holding only Play and Info; the level grid lives under the
            // separate Levels object.
            window.buttons = buttons;
            menu.GetComponent<ButtonSceneMenu>().dialog = window;
            // The dialog hangs 5 units in front of the camera and is active from the start, along
            // with its button and both texts.
            dialog.SetActive(true);
        }

        static UI_Button GazeButton(string name, Transform screen, float x, GameObject commandObject, int param)
        {
            // Placed 3 below and 3 ahead of its screen's origin, at the given x.
            var go = Child(name, screen, new Vector3(x, -3, 3));
            go.tag = "Button";
            go.AddComponent<BoxCollider>();
            var b = go.AddComponent<UI_Button>();
            b.commandObject = commandObject;
            b.command = "Pressed";
            b.paramTypeInt = true;
            b.paramInt = param;
            // No radio partners by default; only Easy and Hard get one each in BuildGazeMenu.
            b.radioButtons = new GameObject[0];
            go.SetActive(true);
            return b;
        }

        static void BuildGazeMenu()
        {
            Camera cam = SceneCamera("Head");
            // The head sits at the world origin; the screens and menu are at the origin too, so
            // the buttons lie at (x, -3, 3) in the world.
            cam.transform.position = Vector3.zero;
            cam.gameObject.AddComponent<Head>();
            var menu = Make("Menu", typeof(ButtonSceneMenu));
            // The cursor root is active at once, as new GameObject makes it; only its inner child
            // goes through Child and needs activating.
            var cursor = new GameObject("Cursor");
            var inner = Child("CursorInner", cursor.transform, Vector3.zero);
            inner.SetActive(true);

            // The whole menu stays inactive until UI_Interface has its fields, so both screens and
            // all buttons wake after that.
            var ui = Child("GazeMenu", null, Vector3.zero);
            var main = Child("MainScreen", ui.transform, Vector3.zero);
            main.AddComponent<UI_Screen>();
            var options = Child("OptionsScreen", ui.transform, Vector3.zero);
            options.AddComponent<UI_Screen>();

            // Options and Back carry only a transitionScreen: no command object and parameter 0.
            GazeButton("Options", main.transform, -1.5f, null, 0).transitionScreen = options;
            UI_Button start = GazeButton("Start", main.transform, 1.5f, null, 0);
            start.loadScene = true;
            // Start loads Buttons by its position in Engine.SceneNames; IndexOf gives -1 if that
            // name is missing.
            start.sceneNum = Engine.SceneNames.ToList().IndexOf("Buttons");

            // Easy passes 1 and Hard passes 2 to the menu's Pressed.
            UI_Button easy = GazeButton("Easy", options.transform, -1.5f, menu, 1);
            UI_Button hard = GazeButton("Hard", options.transform, 0f, menu, 2);
            // Each of the pair gets an inactive checkbox child and the other as its one radio
            // partner, so ticking one unticks the other through CheckboxOff.
            foreach (var (b, other) in new[] { (easy, hard), (hard, easy) })
            {
                b.checkbox = Child(b.name + "Check", b.transform, Vector3.zero);
                b.radioButtons = new[] { other.gameObject };
            }
            // Start sets the box from this, so Easy starts ticked and Hard unticked.
            easy.checkboxOn = true;
            GazeButton("Back", options.transform, 1.5f, null, 0).transitionScreen = main;
            // Only the main screen is active in itself; the options screen is left inactive.
            main.SetActive(true);

            var gaze = ui.AddComponent<UI_Interface>();
            gaze.activeScreen = main;
            gaze.pCamera = cam.transform;
            gaze.pCursor = cursor;
            gaze.pCursorInner = inner;
            ui.SetActive(true);
            // Options can be found only now: GameObject.Find skips objects in an inactive
            // hierarchy, which this was until the main screen and the menu were activated. The
            // head starts facing the Options button.
            cam.transform.LookAt(GameObject.Find("Options").transform);
        }

        static GameObject Small(string name, Vector3 pos, params System.Type[] components)
        {
            // Components are added in the order given while the object is inactive; the caller
            // activates it.
            var go = Child(name, null, pos);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// Materials carry only a name; no shader is given.
        /// </summary>
        static Material Mat(string name) { return new Material((Shader)null) { name = name }; }

        static void BuildSmallComponents()
        {
            Camera cam = SceneCamera("Main Camera");
            // The camera is 10 above the ground and pitched 90 degrees, looking straight down.
            cam.transform.position = new Vector3(0, 10, 0);
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            var ground = Small("Ground", Vector3.zero, typeof(BoxCollider));
            // The ground is a 40 by 40 slab, 0.1 thick, centred on the origin.
            ground.GetComponent<BoxCollider>().size = new Vector3(40, 0.1f, 40);
            ground.SetActive(true);

            // Target has no components; Sign, Watcher and Turret all refer to it.
            var target = Small("Target", new Vector3(5, 0, 5));
            target.SetActive(true);
            var hide = Small("Sign", new Vector3(-5, 0, 5), typeof(MeshRenderer), typeof(BoxCollider));
            hide.AddComponent<HideWhenObjectNotActive>().target = target;
            hide.SetActive(true);

            var fly = Small("FlyAwayText", new Vector3(0, 1, 0), typeof(TextMesh), typeof(AudioSource), typeof(FlyAwayText));
            fly.GetComponent<AudioSource>().clip = new AudioClip { name = "coin" };
            // playOnAwake is off, so activation does not start the coin clip.
            fly.GetComponent<AudioSource>().playOnAwake = false;
            fly.SetActive(true);

            var arrow = Small("Arrow", new Vector3(3, 0, 0), typeof(Arrow));
            var icon = Small("ArrowIcon", new Vector3(3, 0, 0), typeof(MeshRenderer));
            // The icon, at the arrow's own position (3, 0, 0), is activated before the arrow that
            // holds it.
            icon.SetActive(true);
            arrow.GetComponent<Arrow>().icon = icon;
            arrow.GetComponent<Arrow>().mat2 = Mat("arrowGreen");
            arrow.SetActive(true);
            Small("ArrowFx", Vector3.zero, typeof(ArrowFx)).SetActive(true);

            var car = Small("Car", new Vector3(-3, 0, 0), typeof(MeshRenderer), typeof(CarSetup));
            // Three colour materials, and the car's own renderer as the body.
            car.GetComponent<CarSetup>().mat = new[] { Mat("carRed"), Mat("carBlue"), Mat("carWhite") };
            car.GetComponent<CarSetup>().body = car.GetComponent<MeshRenderer>();
            car.SetActive(true);

            // BaseA and BaseB are never activated here and stay inactive.
            var bases = new[] { Small("BaseA", Vector3.zero), Small("BaseB", Vector3.zero) };
            var select = Small("Base", Vector3.zero, typeof(BaseSelect));
            // The @ is needed because base is a C# keyword.
            select.GetComponent<BaseSelect>().@base = bases;
            select.SetActive(true);

            Small("Smoke", Vector3.zero, typeof(DestroySelf)).SetActive(true);
            Small("Debris", Vector3.zero, typeof(destroyThisTimed)).SetActive(true);
            Small("Music", Vector3.zero, typeof(DontDestroyOnLoad)).SetActive(true);
            Small("Jiggle", new Vector3(1, 0, 1), typeof(KicsitMozgatoBasz)).SetActive(true);

            var watcher = Small("Watcher", new Vector3(0, 0, -5), typeof(LookAtObject));
            // Watcher takes the target as a Transform, Turret as the GameObject.
            watcher.GetComponent<LookAtObject>().obj = target.transform;
            watcher.SetActive(true);
            var turret = Small("Turret", new Vector3(-5, 0, -5), typeof(LookatTarget));
            turret.GetComponent<LookatTarget>().lookatTarget = target;
            turret.SetActive(true);

            Small("SidePanel", new Vector3(3, 0, 0), typeof(MoveToSide)).SetActive(true);
            var lamp = Small("Lamp", Vector3.zero, typeof(Light), typeof(SetLightStrength));
            lamp.GetComponent<SetLightStrength>().intensity = 0.4f;
            lamp.SetActive(true);
            var fog = Small("Fog", Vector3.zero, typeof(SetupFog));
            fog.GetComponent<SetupFog>().fogUVMul = 2f;
            fog.SetActive(true);
            Small("Propeller", Vector3.zero, typeof(smiglo)).SetActive(true);
            var music = Small("Ambience", Vector3.zero, typeof(AudioSource), typeof(VolumeSetup));
            music.SetActive(true);
            Small("Panel", Vector3.zero, typeof(UI_Scaler)).SetActive(true);

            // A blinking street lamp with its light; zombies from two placeholder prefabs; a copy of a rig's clips.
            var streetLamp = Small("StreetLamp", new Vector3(-8, 0, 0), typeof(MeshRenderer), typeof(Lamp));
            var lampScript = streetLamp.GetComponent<Lamp>();
            // The light and glass objects come from Prefab with the street lamp as first argument;
            // blinking and a white colour are set before the lamp wakes.
            lampScript.pLight = Prefab(streetLamp, "LampLight", typeof(Light));
            lampScript.pGlass = Prefab(streetLamp, "LampGlass");
            lampScript.bBlinking = true;
            lampScript.lightColor = Color.white;
            streetLamp.SetActive(true);
            var creator = Small("ZombieCreator", new Vector3(0, 0, -12), typeof(ZombieCreator));
            var zombies = Prefabs("ZombiePrefabs");
            // Two prefabs from the ZombiePrefabs holder: Walker and Runner.
            creator.GetComponent<ZombieCreator>().createThis = new[] { Prefab(zombies, "Walker"), Prefab(zombies, "Runner") };
            creator.SetActive(true);
            var rig = Small("Rig", Vector3.zero, typeof(Animation));
            // Each clip is added under its own name, walk and die.
            rig.GetComponent<Animation>().AddClip(new AnimationClip { name = "walk" }, "walk");
            rig.GetComponent<Animation>().AddClip(new AnimationClip { name = "die" }, "die");
            rig.SetActive(true);
            // RigCopy has its own Animation with no clips, and Rig as its source.
            var copy = Small("RigCopy", Vector3.zero, typeof(Animation), typeof(copyAnimations));
            copy.GetComponent<copyAnimations>().source = rig;
            copy.SetActive(true);

            var raycast = Small("Builder", Vector3.zero, typeof(Raycast)).GetComponent<Raycast>();
            raycast.moveThis = Small("Marker", Vector3.zero);
            // Barrel and Explosion sit 1000 units below, out of sight, like the LevelButton
            // template.
            raycast.createThis = new[] { Small("Barrel", new Vector3(0, -1000, 0)) };
            raycast.explosion = Small("Explosion", new Vector3(0, -1000, 0));
            raycast.moveThis.SetActive(true);
            raycast.createThis[0].SetActive(true);
            raycast.explosion.SetActive(true);
            // The Raycast object is activated last, after the marker, barrel and explosion it
            // refers to are active.
            raycast.gameObject.SetActive(true);
        }
    }
}
