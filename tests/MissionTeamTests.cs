/*
 * Plays the mission scene with its scripts object turned off and drives the TeamManager through
 * taps on spots, panels and confirm dialogs. Target objects registered with MonsterScript act as
 * monsters and count the hits, damage, fire, freeze and acid they receive. Start sets the owned
 * upgrades before loading the scene and caches TeamManager.instance, which the helpers and
 * assertions read. Tap, Recruit and TapGround advance a few frames after each input so the UI has
 * reacted before the next step. ConfirmationsOff reloads the UI settings so buying and selling
 * skip the dialog.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The host's "mission" scene without its waves: each test brings its own monsters.</summary>
    public class MissionTeamTests : GameTest
    {
        /// <summary>
        /// Set by Start once the scene has loaded; null before the first Start.
        /// </summary>
        TeamManager team;

        /// <summary>A monster placeholder in MonsterScript's registry that records what hits it.</summary>
        public class Target : MonoBehaviour
        {
            public float damage, frozen, fire;
            public int hits, acid;
            /// <summary>
            /// Damage adds the magnitude of the hit vector's w. That lets a test compare it with a
            /// per-hit amount, such as 50 times the hit count.
            /// </summary>
            void Hit(Vector4 d) { hits++; damage += Mathf.Abs(d.w); }
            void HitFreeze(float t) { frozen = t; }
            void SetFire(float d) { fire += d; }
            void HitAcid() { acid++; }
        }

        public MissionTeamTests()
        {
            // These statics outlive a test, so each test resets the mission number, difficulty and
            // input modes before its own Start.
            MissionManager.mission = 1;
            MissionManager.difficulty = 0;
            MUI_data.Init();
            MUI_Input.zoom = false;
            MUI_Input.drag = false;
        }

        void Start(params int[] upgrades)
        {
            // Upgrades are written before loading because the scene reads them as it starts.
            foreach (int u in upgrades) SaveWrapper.SetInt("Upgrade" + u, 1);
            Engine.LoadScene("mission");
            GameObject.Find("scripts").SetActive(false);
            // Three frames let the scene's objects start before TeamManager.instance is read.
            Frames(3);
            team = TeamManager.instance;
        }

        static void Tap(string name)
        {
            Assert.True(Driver.Tap(GameObject.Find(name)), name);
            Frames(3);
        }

        static Target Monster(Vector3 pos)
        {
            var go = new GameObject("Monster");
            go.transform.position = pos;
            MonsterScript.instance.AddMonster(go);
            return go.AddComponent<Target>();
        }

        /// <summary>Recruit number n (1-based) on the spot through the panel and the confirm dialog.</summary>
        GameObject Recruit(string spot, int n)
        {
            Tap(spot);
            // The unit list may already be open on the spot's panel, so Recruit is tapped only
            // when it is not.
            if (!team.spawnMenuButtons.activeSelf) Tap("Recruit");
            Tap("Recruit" + n);
            // The confirm dialog appears only while confirmations are on; with them off, the unit
            // tap buys at once. The result is null if no unit ended up on the spot.
            if (team.confirmWindow.activeSelf) Tap("Yes");
            return team.GetSoldierOnSpot(GameObject.Find(spot));
        }

        static void ConfirmationsOff()
        {
            // Turns the confirmation setting off in prefs and reloads MUI_data, so the change
            // applies in the running scene.
            PlayerPrefs.SetInt("MUI_on6", 0);
            MUI_data.Load();
        }

        [Fact]
        public void MissionStartsFromTheOwnedUpgradesAndTheFirstMissionTeaches()
        {
            Start(3, 6, 10, 101);
            // With these upgrades owned, the mission starts with 600 cash, the first extra unit
            // button and the airstrike at $500. The team-size text then shows a limit of five.
            Assert.Equal(600, team.GetCash());
            Assert.True(team.sbutton[1].activeSelf);
            Assert.False(team.sbutton[2].activeSelf);
            Assert.True(team.airstrikeButton.activeSelf);
            Assert.Equal("$500", team.airstrikeButton.transform.Find("Text").GetComponent<TextMesh>().text);
            Tap("Spot1");
            Assert.Contains("[ 0 / 5 ]", team.UI_TeamSizeText.text);

            // In mission 0 the tutorial turns on after the scene has run for a moment, and the
            // extra unit button is hidden.
            MissionManager.mission = 0;
            Start();
            Run(1.5f);
            Assert.True(team.IsTutorial());
            Assert.False(team.sbutton[1].activeSelf);
            NoErrors();
        }

        [Fact]
        public void RecruitingCostsThePriceAndStopsAtCashAndTeamSize()
        {
            Start(10, 29);
            Tap("Spot1");
            Tap("Recruit1");
            // The confirm dialog pauses time, and Yes restores it.
            Assert.True(team.confirmWindow.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Tap("Yes");
            GameObject soldier = team.GetSoldierOnSpot(GameObject.Find("Spot1"));
            Assert.NotNull(soldier);
            Assert.Equal(100, team.GetCash());
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(GameObject.Find("Spot1").transform.position, soldier.transform.position);

            ConfirmationsOff();
            Tap("Spot2");
            Tap("Recruit");
            // With 100 left, the second unit is refused and the spot stays empty, while the first
            // unit takes the last 100.
            Tap("Recruit2");
            Assert.Null(team.GetSoldierOnSpot(GameObject.Find("Spot2")));
            Tap("Recruit1");
            Assert.NotNull(team.GetSoldierOnSpot(GameObject.Find("Spot2")));
            Assert.Equal(0, team.GetCash());

            team.AddCash(1000);
            Tap("Spot3");
            Tap("Recruit");
            Tap("Recruit18");
            Assert.True(team.GetSoldierOnSpot(GameObject.Find("Spot3")).GetComponent<Soldier>().IsDecoy());
            Tap("Spot4");
            // With three units out, tapping a fourth spot opens no spawn menu, so this setup's
            // team limit stops further recruits.
            Assert.False(team.spawnMenu.activeSelf);
            Assert.Equal(3, team.Count());
            NoErrors();
        }

        [Fact]
        public void SoldierTurnsShootsReloadsAndDies()
        {
            Start();
            GameObject soldier = Recruit("Spot1", 1);
            Gun gun = soldier.GetComponentInChildren<Gun>();
            Target m = Monster(soldier.transform.position + new Vector3(-8, 0, 0));
            float yaw = soldier.transform.eulerAngles.y;
            Run(2f);
            // A monster 8 units to the side makes the soldier turn, and each hit carries 50
            // damage.
            Assert.NotEqual(yaw, soldier.transform.eulerAngles.y);
            Assert.True(m.hits > 0);
            Assert.Equal(50f * m.hits, m.damage);
            Run(6f);
            Assert.True(m.hits >= 6);
            // The rounds left equal the magazine size minus the shots since the last reload. For
            // example, with a 10-round magazine, 13 hits leave 7 and exactly 10 hits leave a full
            // 10.
            Assert.Equal(gun.maxRounds - (m.hits % gun.maxRounds), gun.rounds);

            // A hit of 1000 at the soldier's position kills it and removes it from the team. After
            // that the dead soldier fires no more.
            team.Hit(soldier.transform.position, 1, 1000);
            Assert.Equal(0, team.Count());
            Assert.False(soldier.GetComponent<Soldier>().IsAlive());
            int hits = m.hits;
            Run(2f);
            Assert.Equal(hits, m.hits);
            NoErrors();
        }

        [Fact]
        public void TurretAimsWhereToldFiresAlongItsLaneAndAutoAimsAfterItsUpgrade()
        {
            Start(38, 84, 238);
            team.AddCash(2500);
            // The acid thrower's panel shows its throw button, and recruiting on Spot1 replaces
            // that panel. The acid thrower is then killed so it cannot hit the test monsters.
            Vector3 acidman = Recruit("Spot2", 23).transform.position;
            Assert.True(GameObject.Find("ThrowAcid").activeSelf);
            GameObject turret = Recruit("Spot1", 8);
            Assert.Null(GameObject.Find("ThrowAcid"));
            team.Hit(acidman, 1, 100000);
            var gun = turret.GetComponent<SentryGun>();
            Vector3 pos = turret.transform.position;
            // The turret fires along its lane: it hits the monster 8 ahead and not the one 8 to
            // the side.
            Target ahead = Monster(pos + new Vector3(0, 0, 8));
            Target aside = Monster(pos + new Vector3(-8, 0, 0));
            Run(1f);
            Assert.True(ahead.hits > 0);
            Assert.Equal(0, aside.hits);

            Vector3 told = pos + new Vector3(-10, 0, 0);
            // With a new point, the first SetTarget returns false and the second, with the same
            // point, returns true. After that the turret turns, and only the side monster keeps
            // being hit.
            Assert.False(gun.SetTarget(told));
            Assert.True(gun.SetTarget(told));
            Run(2f);
            int hits = ahead.hits;
            Run(1f);
            Assert.True(aside.hits > 0);
            Assert.Equal(hits, ahead.hits);

            // Removing the side monster and reselecting Spot1 by way of Spot3 reopens its panel
            // for the upgrade. Once upgraded, the turret aims by itself and hits the monster ahead
            // again.
            Object.Destroy(aside.gameObject);
            Tap("Spot3");
            Tap("Spot1");
            Tap("Upgrade");
            Tap("Yes");
            Assert.Equal(1, gun.GetUpgrade());
            Run(4f);
            Assert.True(ahead.hits > hits);
            NoErrors();
        }

        [Fact]
        public void UnitsAreUpgradedHealedAndSoldAndSpotsUpgradedProtectedAndMoved()
        {
            Start(10, 31, 30, 200);
            team.AddCash(5000);
            GameObject soldier = Recruit("Spot1", 2);
            var s = soldier.GetComponent<Soldier>();
            int cash = team.GetCash();
            Tap("Upgrade");
            Tap("Yes");
            Assert.Equal(1, s.level);
            // The first unit upgrade costs 200 and raises level to 1.
            Assert.Equal(cash - 200, team.GetCash());

            // A 30-damage hit makes the soldier need healing. The heal button shows within half a
            // second, and healing costs GetHealPrice.
            s.Hit(new Vector4(0, 0, 0, 30));
            Run(0.5f);
            Assert.True(team.healButton.activeSelf);
            cash = team.GetCash();
            Tap("Heal");
            Assert.Equal(cash - s.GetHealPrice(), team.GetCash());
            Assert.False(s.NeedHeal());

            var spot = GameObject.Find("Spot1").GetComponent<Spot>();
            Tap("UpgradeSpot");
            Tap("Yes");
            Tap("ProtectSpot");
            Tap("Yes");
            Assert.Equal(1, spot.upgrade);
            Assert.Equal(1, spot.protect);
            // GetLevel reports 2 after the spot upgrades, while level stays at 1.
            Assert.Equal(2, s.GetLevel());

            cash = team.GetCash();
            Tap("Spot2");
            Tap("MoveSpot");
            Vector3 to = new Vector3(0, 0, 3);
            Vector2 at = team.cam.WorldToScreenPoint(to);
            // A press and release on the screen point of (0, 0, 3) completes the spot move, which
            // counts once and costs 1000.
            Driver.MouseDown(at); Frames(1); Driver.MouseUp(at); Frames(2);
            Assert.Equal(1, GameObject.Find("Spot2").GetComponent<Spot>().moved);
            Assert.Equal(cash - 1000, team.GetCash());

            // The sell price paid is the one shown, and with confirmations off the current one.
            Driver.Tap(soldier);
            Frames(3);
            Tap("Sell");
            // The confirm text ends with the formatted sell price, and that price must match the
            // cash gained on Yes.
            string shown = team.confirmWindow.GetComponent<TextMesh>().text;
            cash = team.GetCash();
            Tap("Yes");
            Assert.EndsWith(Format.Cash(team.GetCash() - cash), shown);
            Assert.Equal(0, team.Count());

            ConfirmationsOff();
            soldier = Recruit("Spot1", 2);
            cash = team.GetCash();
            // Without the dialog, selling pays the GetSellPrice read just before the tap.
            int price = soldier.GetComponent<Soldier>().GetSellPrice();
            Tap("Sell");
            Assert.Equal(cash + price, team.GetCash());
            NoErrors();
        }

        [Fact]
        public void AmmoCrateIsBoughtAndPickedUpByTheSoldierNearIt()
        {
            Start();
            team.AddCash(1000);
            GameObject soldier = Recruit("Spot1", 1);
            var s = soldier.GetComponent<Soldier>();
            int grenades = s.grenades[0];
            int cash = team.GetCash();
            Tap("AmmoBox");
            Tap("Yes");
            // The ammo box costs 200. Within 1.5 s the reward is gone and the soldier holds two
            // more of the first grenade kind.
            Assert.Equal(cash - 200, team.GetCash());
            Run(1.5f);
            Assert.False(RewardManager.alive);
            Assert.Equal(grenades + 2, s.grenades[0]);

            var pickup = new GameObject("Pickup");
            pickup.transform.position = soldier.transform.position + Vector3.up;
            // A rigidbody plus a trigger collider are needed for the trigger contact with the
            // soldier. The Collectable then gives two more grenades of the first kind.
            pickup.AddComponent<Rigidbody>();
            pickup.AddComponent<BoxCollider>().isTrigger = true;
            pickup.AddComponent<Collectable>();
            Frames(2);
            Assert.Equal(grenades + 4, s.grenades[0]);
            NoErrors();
        }

        void TapGround(Vector3 p)
        {
            // Converts the world point to a screen point and presses and releases there, as a tap
            // on the ground through the team's camera.
            Vector2 at = team.cam.WorldToScreenPoint(p);
            Driver.MouseDown(at); Frames(1); Driver.MouseUp(at); Frames(2);
        }

        [Fact]
        public void GrenadesAreThrownInRangeOnlyAndExplodeAndAirstrikeBombs()
        {
            Start(101);
            team.AddCash(3000);
            GameObject soldier = Recruit("Spot1", 1);
            var s = soldier.GetComponent<Soldier>();
            s.grenades = new[] { 2, 1, 1, 1, 1 };
            Vector3 at = soldier.transform.position + new Vector3(-15, 0, 0);
            Target m = Monster(at);

            team.GrenadeOn(1);
            // With a grenade mode on, a point 1 unit away and one 25 units away are both refused,
            // so none of the first kind is used.
            TapGround(soldier.transform.position + new Vector3(-1, 0, 0));
            team.GrenadeOn(1);
            TapGround(soldier.transform.position + new Vector3(0, 0, 25));
            Assert.Equal(2, s.grenades[0]);

            string[] kinds = { "ThrowGrenade", "ThrowMolotov", "ThrowDynamite", "ThrowAcid", "ThrowFreeze" };
            foreach (string k in kinds)
            {
                Tap(k);
                // Each throw button followed by a tap on the monster 15 units away uses one
                // grenade of that kind.
                TapGround(at);
            }
            Assert.Equal(new[] { 1, 0, 0, 0, 0 }, s.grenades);
            Run(3f);
            // Four of the five throws register as hits. The expected damage is the sum of
            // Grenade.GetDamage for 1, 3, 2 and 4 with 0, and the fire and freeze calls arrive as
            // well.
            Assert.Equal(4, m.hits);
            Assert.Equal(Grenade.GetDamage(1, 0) + Grenade.GetDamage(3, 0) + Grenade.GetDamage(2, 0) + Grenade.GetDamage(4, 0), m.damage);
            Assert.True(m.fire > 0 && m.frozen > 0);

            int hits = m.hits, cash = team.GetCash();
            Tap("Airstrike");
            TapGround(at);
            Run(12f);
            // The airstrike costs 500, and its bombs add hits within 12 s.
            Assert.Equal(cash - 500, team.GetCash());
            Assert.True(m.hits > hits);
            NoErrors();
        }
        [Fact]
        public void ApcBulldozerAndDroneAreBoughtAtTheirPriceAndFight()
        {
            Start(140, 111, 203);
            team.AddCash(9000);
            var apc = GameObject.Find("APC");
            Target nearApc = Monster(apc.transform.position + new Vector3(-6, 0, 0));
            Tap("APC");
            Tap("Yes");
            Assert.True(apc.GetComponent<APC>().isActivated);
            // 9200 is the starting cash, 200 with these upgrades, plus the 9000 added. The APC
            // costs 2000, and each of its hits deals 500.
            Assert.Equal(9200 - 2000, team.GetCash());
            Run(4f);
            Assert.True(nearApc.hits > 0);
            Assert.Equal(500f * nearApc.hits, nearApc.damage);

            var dozer = GameObject.Find("Bulldozer");
            GameObject zombie = GameObject.Find("Player/Scripts").GetComponent<SpawnerData>().prefab[0];
            // A zombie made from the spawner's first prefab is placed 6 units ahead in the
            // bulldozer's lane.
            var inLane = ((GameObject)Object.Instantiate(zombie, dozer.transform.position + new Vector3(1, 0, 6), Quaternion.identity)).GetComponent<Zombie>();
            // The bulldozer costs another 2000, and the second tap sets it going. Within 2 s it
            // kills the zombie and is no longer at (3, 0, 11).
            Tap("Bulldozer");
            Tap("Yes");
            Assert.Equal(9200 - 4000, team.GetCash());
            Tap("Bulldozer");
            Run(2f);
            Assert.True(inLane.dead);
            Assert.NotEqual(new Vector3(3, 0, 11), dozer.transform.position);

            // The drone price is shown with a thousands separator. After the purchase the button
            // hides, and the drone deals at least 1000 damage in 4 s to a monster near (3, 0, -7).
            Assert.Equal("$4,000", team.droneButton.transform.Find("Text").GetComponent<TextMesh>().text);
            int cash = team.GetCash();
            Tap("Drone");
            Tap("Yes");
            Assert.Equal(cash - 4000, team.GetCash());
            Assert.False(team.droneButton.activeSelf);
            Target nearDrone = Monster(new Vector3(3, 0, -7));
            Run(4f);
            Assert.True(nearDrone.damage >= 1000);
            NoErrors();
        }

        [Fact]
        public void TimeCameraInfoTokensSettingsAndPrivacyWork()
        {
            // One shield token and one any-unit token are given before loading, and each is used
            // up below.
            SaveWrapper.SetInt("Shield", 1);
            SaveWrapper.SetInt("AnyUnit", 1);
            Start(202);
            Run(2.1f);
            Tap("Faster");
            Tap("Faster");
            // Two taps on Faster reach a time scale of 3.
            Assert.Equal(3f, Time.timeScale);
            Tap("Pause");
            Assert.Equal(0f, Time.timeScale);
            Tap("Play");
            Tap("Spot1");
            Tap("Recruit1");
            // The recruit dialog pauses time, and No keeps it paused. Escape then closes the spawn
            // menu and resumes.
            Assert.Equal(0f, Time.timeScale);
            Tap("No");
            Assert.Equal(0f, Time.timeScale);
            Driver.Key(KeyCode.Escape);
            Frames(3);
            Assert.False(team.spawnMenuButtons.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            // A second Escape, with nothing open, shows a confirm window that pauses time until No
            // is tapped.
            Driver.Key(KeyCode.Escape);
            Frames(3);
            Assert.True(team.confirmWindow.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Tap("No");
            Assert.Equal(1f, Time.timeScale);

            team.AddCash(1000);
            GameObject soldier = Recruit("Spot1", 1);
            Assert.False(team.sideMenu.activeSelf);
            Tap("Info");
            Assert.True(team.sideMenu.activeSelf);
            Tap("Shield");
            // Using the shield turns it on and sets the token count to 0.
            Assert.True(team.IsShieldActive());
            Assert.Equal(0, SaveWrapper.GetInt("Shield"));
            Tap("Spot2");
            Tap("Recruit");
            // The any-unit token shows the first extra unit button for one recruit. After that
            // recruit the button hides again and the token count is 0.
            Tap("AnyUnit");
            Assert.True(team.sbutton[1].activeSelf);
            Tap("Recruit2");
            Tap("Yes");
            Assert.NotNull(team.GetSoldierOnSpot(GameObject.Find("Spot2")));
            Assert.False(team.sbutton[1].activeSelf);
            Assert.Equal(0, SaveWrapper.GetInt("AnyUnit"));

            Transform rig = team.transform;
            soldier = team.GetSoldierOnSpot(GameObject.Find("Spot2"));
            rig.position = new Vector3(-15, 0, 20);
            // Center puts the rig on the z of the soldier just recruited on Spot2, 6 units past
            // its x.
            Tap("Center");
            Assert.Equal(soldier.transform.position.z, rig.position.z, 3);
            Assert.Equal(soldier.transform.position.x + 6, rig.position.x, 3);

            Tap("SaveSettings");
            // Saving settings stores 1 under MUI_data, and Privacy opens the analytics privacy
            // URL.
            Assert.Equal(1, PlayerPrefs.GetInt("MUI_data"));
            Tap("Privacy");
            Assert.Contains(UnityEngine.Analytics.DataPrivacy.Url, Application.OpenedUrls);

            Vector3 p = rig.position;
            // Holding the right arrow moves the rig toward +z, and a wheel step of -1 raises the
            // camera by more than 2 units.
            Driver.Hold(KeyCode.RightArrow); Frames(5); Driver.Release(KeyCode.RightArrow); Frames(1);
            Assert.True(rig.position.z > p.z);
            float y = team.pCamera.position.y;
            Driver.Wheel(-1); Frames(1); Driver.Wheel(0); Run(1f);
            Assert.True(team.pCamera.position.y > y + 2);
            y = team.pCamera.position.y;
            // Two touches 100 px apart move to 200 px apart, and that spread lowers the camera.
            Driver.Touches(new Touch { fingerId = 0, position = new Vector2(600, 300), phase = TouchPhase.Began }, new Touch { fingerId = 1, position = new Vector2(700, 300), phase = TouchPhase.Began });
            Frames(1);
            Driver.Touches(new Touch { fingerId = 0, position = new Vector2(550, 300), deltaPosition = new Vector2(-50, 0), phase = TouchPhase.Moved }, new Touch { fingerId = 1, position = new Vector2(750, 300), deltaPosition = new Vector2(50, 0), phase = TouchPhase.Moved });
            Frames(1);
            Frames(1);
            Run(1f);
            Assert.True(team.pCamera.position.y < y);
            NoErrors();
        }
    }
}
