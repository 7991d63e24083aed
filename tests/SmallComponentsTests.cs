/*
 * Loads the "SmallComponents" scene through the GameTest helpers, advances simulated time with Run
 * or Frames, and then checks transforms, components, audio and which named objects still exist.
 * MUI_data values are written before the load and MUI_data.Init is called after it, and the
 * assertions expect those values to show up in the scene's audio. Later checks measure movement
 * against positions captured just before time runs. The last test only checks that loading "Exit"
 * sets Application.HasQuit.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SmallComponentsTests : GameTest
    {
        /// <summary>
        /// GameObject.Find returns null for a name that is not present, which the Assert.Null
        /// checks for removed objects rely on.
        /// </summary>
        static GameObject Find(string name) { return GameObject.Find(name); }

        [Fact]
        public void TimedObjectsMoveSpinAndGoAway()
        {
            AudioSource.Played.Clear();
            MUI_data.SetFloat(2, 0.5f);
            Load("SmallComponents");
            MUI_data.Init();
            var fly = Find("FlyAwayText");
            Assert.Equal(new Vector3(45, 270, 0), fly.transform.eulerAngles);
            Assert.Contains(AudioSource.Played, s => s.clip == "coin" && s.volume == 0.5f);
            fly.SendMessage("SetText", "+5");
            Assert.Equal("+5", fly.GetComponent<TextMesh>().text);
            // These baselines are taken before any time runs, so the checks after Run(0.3f)
            // measure only the change over those 0.3 s.
            float y = fly.transform.position.y, angle = Find("Propeller").transform.eulerAngles.z;
            Transform fx = Find("ArrowFx").transform, jiggle = Find("Jiggle").transform;
            Vector3 fxAt = fx.position;
            Run(0.3f);
            // A rise of 0.9 in 0.3 s is 3 units per second; precision 1 compares the values
            // rounded to one decimal place.
            Assert.Equal(y + 0.9f, fly.transform.position.y, 1);
            // 9 units along forward in 0.3 s is 30 units per second; only z is compared.
            Assert.Equal((fxAt + fx.forward * 9f).z, fx.position.z, 1);
            // 90 degrees in 0.3 s is 300 degrees per second; Mathf.Repeat wraps the sum, so a
            // start of 300 expects 30.
            Assert.Equal(Mathf.Repeat(angle + 90f, 360f), Find("Propeller").transform.eulerAngles.z, 0);
            Run(0.3f);
            // At 0.6 s in total the effect is gone, at 2.1 s the text, at 4.1 s the smoke but not
            // the debris, and at 5.1 s the debris.
            Assert.Null(Find("ArrowFx"));
            Run(1.5f);
            Assert.Null(Find("FlyAwayText"));
            // The narrow ranges expect the object to stay just above 1 on x and z after 2.1 s.
            Assert.InRange(jiggle.position.x, 1f, 1.01f);
            Assert.InRange(jiggle.position.z, 1f, 1.007f);
            Run(2f);
            Assert.Null(Find("Smoke"));
            Assert.NotNull(Find("Debris"));
            Run(1f);
            Assert.Null(Find("Debris"));

            // No frames are stepped after this load; Music is expected to carry over into
            // "Buttons" while Propeller is not.
            Engine.LoadScene("Buttons");
            Assert.NotNull(Find("Music"));
            Assert.Null(Find("Propeller"));
            NoErrors();
        }

        [Fact]
        public void ComponentsSetUpTheirObjectsAtStart()
        {
            Load("SmallComponents");
            Assert.NotNull(Find("BaseA"));
            Assert.Null(Find("BaseB"));
            // With xSize set to 3, the reload expects BaseB instead of BaseA.
            PlayerPrefs.SetInt("xSize", 3);
            MUI_data.SetFloat(1, 0.3f);
            Load("SmallComponents");
            MUI_data.Init();
            Assert.NotNull(Find("BaseB"));
            Assert.Null(Find("BaseA"));
            Assert.Equal(0.3f, Find("Ambience").GetComponent<AudioSource>().volume);
            Assert.Equal(4f, Find("SidePanel").transform.localPosition.x, 3);
            Assert.Equal(0.4f, Find("Lamp").GetComponent<Light>().intensity);
            // Shader.Globals holds the value boxed, so it is cast to float before the four-place
            // comparison.
            Assert.Equal(0.016f, (float)Shader.Globals["_FogUV"], 4);
            Assert.Equal(0.6f, Find("Panel").transform.localScale.x, 3);
            var car = Find("Car");
            Assert.StartsWith("car", car.GetComponent<MeshRenderer>().sharedMaterial.name);
            Assert.Null(car.GetComponent<CarSetup>());

            Find("Arrow").SendMessage("ChangeColor");
            Assert.Equal("arrowGreen", Find("ArrowIcon").GetComponent<Renderer>().sharedMaterial.name);

            Vector3 target = Find("Target").transform.position;
            foreach (string name in new[] { "Watcher", "Turret" })
            {
                Transform t = Find(name).transform;
                // The name is passed as the failure message, so a failing check shows which of the
                // two objects was off by 0.5 degrees or more.
                Assert.True(Vector3.Angle(t.forward, target - t.position) < 0.5f, name);
            }
            Find("Target").SetActive(false);
            Run(0.8f);
            Assert.False(Find("Sign").GetComponent<Renderer>().enabled);
            Assert.False(Find("Sign").GetComponent<BoxCollider>().enabled);
            NoErrors();
        }

        [Fact]
        public void RaycastMarkerFollowsTheMouseAndHoldingBuildsEveryTenthOfASecond()
        {
            Load("SmallComponents");
            // The screen point is a Vector3 and converts to Vector2 by dropping its depth.
            Vector2 p = Camera.main.WorldToScreenPoint(new Vector3(2, 0, 3));
            Driver.MouseMove(p);
            Frames(2);
            Assert.InRange(Find("Marker").transform.position.x, 1.95f, 2.05f);
            Assert.InRange(Find("Marker").transform.position.z, 2.95f, 3.05f);
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Barrel(Clone)");
            Driver.MouseDown(p);
            Run(0.5f);
            int barrels = Object.FindObjectsOfType<Transform>().Count(t => t.name == "Barrel(Clone)");
            // Holding for 0.5 s at one barrel per tenth of a second gives about 5; the range of 4
            // to 6 allows for where the frame steps fall.
            Assert.InRange(barrels, 4, 6);
            // Every barrel is expected to come with exactly one explosion.
            Assert.Equal(barrels, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Explosion(Clone)"));
            NoErrors();
        }

        [Fact]
        public void ExitSceneQuits()
        {
            Load("Exit");
            Assert.True(Application.HasQuit);
        }
    }
}
