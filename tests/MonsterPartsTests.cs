/*
 * Loads the host scenes that hold the mission's smaller parts and checks each part over frames and
 * seconds. The parts covered are town layout, lamp blinking and breaking, molotov fire lifetime
 * per upgrade, zombie spawning, clip sharing, time and difficulty texts, and the rules of
 * ShowGameCondition. Named collects every object with a given name. Gate answers the callback that
 * ShowGameCondition calls to decide whether its object shows.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The mission's small parts in the host scenes that hold them (the town generator, lamps, molotov fire, the zombie creator, animations, texts), and conditions.</summary>
    public class MonsterPartsTests : GameTest
    {
        /// <summary>An inactive object with the components; activate it once its fields are set, so Awake sees them.</summary>
        static GameObject Off(string name, params System.Type[] types)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var t in types) go.AddComponent(t);
            return go;
        }

        static GameObject[] Named(string name)
        {
            // Collects every object with that name by way of their Transforms, where
            // GameObject.Find gives only one.
            return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
        }

        [Fact]
        public void TownHasTheAskedSizeAndAPathOfTheAskedLength()
        {
            Load("Town");
            var gen = GameObject.Find("Town").GetComponent<BaseGenerator>();
            Assert.False(gen.hide.activeSelf);
            // The scene asked for GenerateTown(6, 5).
            int size = 6, length = 5;
            // Generated blocks are recognised by the (Clone) suffix of instantiated copies. They
            // lie on a grid starting at x 0 and z 0 and running toward +x and -z, up to (size - 1)
            // block sizes.
            var blocks = Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")).ToList();
            Assert.NotEmpty(blocks);
            Assert.All(blocks, b => Assert.InRange(b.position.x, 0, (size - 1) * gen.blockSize));
            Assert.All(blocks, b => Assert.InRange(-b.position.z, 0, (size - 1) * gen.blockSize));
            // The start is a crossing; the end lies length-1 steps away along the roads, so no further and of the same parity.
            Assert.Equal("X(Clone)", blocks.Single(b => b.position == gen.GetStart()).name);
            Assert.Contains(blocks, b => b.position == gen.GetEnd());
            Vector3 d = (gen.GetEnd() - gen.GetStart()) / gen.blockSize;
            int steps = Mathf.RoundToInt(Mathf.Abs(d.x) + Mathf.Abs(d.z));
            // With length 5 the end may be 4, 2 or 0 steps away, but not 3 or 1, because each road
            // step flips the parity of the distance.
            Assert.True(steps <= length - 1 && (length - 1 - steps) % 2 == 0, steps + " steps");
            NoErrors();
        }

        [Fact]
        public void LampBlinksDimmedAndBreaksWhenHit()
        {
            Load("SmallComponents");
            var lamp = GameObject.Find("StreetLamp");
            var l = lamp.GetComponent<Lamp>();
            Assert.Equal("Hitable", lamp.tag);
            Assert.Null(GameObject.Find("LampGlass"));
            Assert.True(l.pLight.activeSelf);
            // The first blink comes within two periods (a random start), the next one period later.
            for (int i = 0; i < 65 && l.pLight.activeSelf; i++) Frames(1);
            Assert.False(l.pLight.activeSelf);
            // While dark, the lamp material is dimmed to 0.3 white; the light is back within 1.1
            // s.
            Assert.Equal(Color.white * 0.3f, lamp.GetComponent<Renderer>().material.GetColor("_Color"));
            Run(1.1f);
            Assert.True(l.pLight.activeSelf);
            lamp.SendMessage("Hit", new Vector4(0, 0, 0, 5));
            Frames(1);
            // A destroyed object compares false, so this checks that the hit destroyed the lamp.
            Assert.False(lamp);
        }

        [Fact]
        public void MolotovFireLastsLongerWithItsUpgrades()
        {
            Load("mission");
            GameObject.Find("scripts").SetActive(false);
            var fire = ((GameObject)Resources.Load("Molotov")).GetComponent<Grenade>().explPrefab;
            // Each burst is created and given a frame before the next upgrade is set, so it reads
            // only the upgrades owned when it started.
            GameObject Burst() { return Object.Instantiate(fire, Vector3.zero, Quaternion.identity); }
            var plain = Burst();
            Frames(1);
            SaveWrapper.SetInt("Upgrade156", 1);
            var mid = Burst();
            Frames(1);
            SaveWrapper.SetInt("Upgrade157", 1);
            var longest = Burst();
            Frames(1);
            // Plain fire lasts between 19.5 and 20.5 s, and with the first upgrade up to 30.5 s.
            // With both upgrades it lasts past 30.5 s but ends within 45.5 s.
            Run(19.5f);
            Assert.True(plain && mid && longest);
            Run(1);
            Assert.False(plain);
            Run(10);
            Assert.False(mid);
            Assert.True(longest);
            Run(15);
            Assert.False(longest);
        }

        [Fact]
        public void ZombieCreatorSpawnsAfterASecondAndTenMoreOnSpaceAndACopyTakesTheRigsClips()
        {
            Load("SmallComponents");
            GameObject[] Zombies() { return Named("Walker(Clone)").Concat(Named("Runner(Clone)")).ToArray(); }
            // None spawn in the first 0.8 s; by 1.3 s one to three have spawned.
            Run(0.8f);
            Assert.Empty(Zombies());
            Run(0.5f);
            int n = Zombies().Length;
            Assert.InRange(n, 1, 3);
            Driver.Key(KeyCode.Space);
            Frames(1);
            // One Space press adds at least ten in a single frame, all within 5 units of x 0.
            Assert.True(Zombies().Length >= n + 10);
            Assert.All(Zombies(), w => Assert.InRange(w.transform.position.x, -5, 5));

            var anim = GameObject.Find("RigCopy").GetComponent<Animation>();
            Assert.Equal(2, anim.GetClipCount());
            // The copy holds two clips, and its walk clip is the same object as the rig's.
            Assert.Same(GameObject.Find("Rig").GetComponent<Animation>()["walk"].clip, anim["walk"].clip);
        }

        static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }

        [Fact]
        public void TimeTextAndDifficultyDescriptionFollowUpgradesAndDifficulty()
        {
            SaveWrapper.SetInt("Upgrade201", 1);
            Load("mission");
            // The last speed grows from x4 to x5 once the second upgrade is owned as well.
            Assert.Equal("| |  /2  x1  x2  x4", Text("TimeSpeeds"));
            SaveWrapper.SetInt("Upgrade202", 1);
            Load("mission");
            Assert.Equal("| |  /2  x1  x2  x5", Text("TimeSpeeds"));
            Load("mainmenu");
            Assert.Equal("", Text("DifficultyText"));
            MissionManager.difficulty = 1;
            Load("mainmenu");
            // Difficulty is static, so it is set back to 0 right after the load and before the
            // assertions.
            MissionManager.difficulty = 0;
            Assert.Equal(Trl.Get("tDifficultyLevelDescription"), Text("DifficultyText"));
            Assert.Equal(Color.red, GameObject.Find("DifficultyText").GetComponent<TextMesh>().color);
        }

        class Gate : MonoBehaviour
        {
            public bool open;
            /// <summary>
            /// Passes only while open and when asked with the door parameter.
            /// </summary>
            void CanShow(GameConditionResult r) { r.result = open && r.param == "door"; }
        }

        [Fact]
        public void ShowGameConditionHidesShowsAndDestroysByItsRules()
        {
            var gate = new GameObject("Gate").AddComponent<Gate>();
            var shown = Off("Shown", typeof(BoxCollider), typeof(MeshRenderer), typeof(ShowGameCondition));
            var child = new GameObject("Child", typeof(MeshRenderer));
            child.transform.SetParent(shown.transform);
            var c = shown.GetComponent<ShowGameCondition>();
            c.showOnlyIfCallbackObject = gate.gameObject;
            c.showOnlyIfCallbackFunction = "CanShow";
            c.showOnlyIfCallbackParam = "door";
            c.checkDelaySec = 1;
            shown.SetActive(true);
            var keyOnly = Off("KeyOnly", typeof(MeshRenderer), typeof(ShowGameCondition));
            keyOnly.GetComponent<ShowGameCondition>().notShowIfKeyboardAvailable = true;
            keyOnly.SetActive(true);
            var gone = Off("Gone", typeof(ShowGameCondition));
            gone.GetComponent<ShowGameCondition>().notShowIfKeyboardAvailable = true;
            gone.GetComponent<ShowGameCondition>().destroyForAllConditions = true;
            gone.SetActive(true);
            Frames(2);
            // The object set to destroyForAllConditions is gone after two frames and keyOnly is
            // hidden, so the keyboard condition holds in this host.
            Assert.False(gone);
            Assert.True(shown.GetComponent<Renderer>().enabled);
            Assert.False(keyOnly.GetComponent<Renderer>().enabled);
            // After the 1 s check delay, the closed gate hides the object and its child and
            // disables the collider. Opening the gate shows them all again within 0.3 s.
            Run(1.1f);
            Assert.False(shown.GetComponent<BoxCollider>().enabled);
            Assert.False(shown.GetComponent<Renderer>().enabled || child.GetComponent<Renderer>().enabled);
            gate.open = true;
            Run(0.3f);
            Assert.True(shown.GetComponent<BoxCollider>().enabled && shown.GetComponent<Renderer>().enabled && child.GetComponent<Renderer>().enabled);
            NoErrors();
        }
    }
}
