/*
 * Plays the "mission" scene by setting the static MissionManager.mission before loading it, then
 * steers the waves through WaveManager fields and advances time in half-second steps until a
 * condition holds. Saves go through SaveWrapper under keys suffixed by the mission number, and
 * PlayerPrefs.Load stands for a new program start reading only what was written to the file.
 * Dispose zeroes the MissionManager statics so that the next test starts from mission, difficulty
 * and wave 0.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The waves of the host's "mission" scene (mission 1, no tutorial), the mission figures and a mission's save.</summary>
    public class WaveTests : GameTest
    {
        public override void Dispose()
        {
            MissionManager.mission = MissionManager.difficulty = MissionManager.wave = 0;
            base.Dispose();
        }

        static TeamManager Team { get { return TeamManager.instance; } }
        static WaveManager Waves { get { return GameObject.Find("scripts").GetComponent<WaveManager>(); } }
        static int Alive { get { return MonsterScript.instance.AliveZombieNum() - 1; } }

        /// <summary>Recruits the first soldier kind on a spot, as the spot tap and the recruit button do.</summary>
        static GameObject Recruit(string spot)
        {
            // The confirm window is answered only when it is shown, and Single throws unless
            // exactly one Soldier exists, so each scene load can recruit only once this way.
            Team.SendMessage("ProcessSpot", GameObject.Find("Spots/" + spot));
            Team.SendMessage("SpawnMember", 1);
            if (Team.confirmWindow.activeSelf) Team.SendMessage("ButtonYes");
            return Object.FindObjectsOfType<Soldier>().Single().gameObject;
        }

        static void RunUntil(System.Func<bool> done, float seconds)
        {
            // The condition is checked before each half-second step; 10 s allows at most 20 steps
            // before the final assert fails with the limit in its message.
            for (float t = 0; t < seconds && !done(); t += 0.5f) Run(0.5f);
            Assert.True(done(), "not within " + seconds + " s");
        }

        static void StartMission(int mission)
        {
            // The mission must be set before the load so that the scene starts with it.
            MissionManager.mission = mission;
            Engine.LoadScene("mission");
            Frames(2);
        }

        [Fact]
        public void AWaveSendsZombiesDogsAndBirdsAtTheTeamWhichHurtIt()
        {
            StartMission(2);
            Assert.NotNull(GameObject.Find("Player/Scripts").GetComponent<SpawnerData>());
            Assert.Null(GameObject.Find("CreatePlayer"));
            Assert.Contains(Trl.Get("tWave") + " 1/14", Team.UI_Text.text);
            Waves.zombies = 20;
            Waves.birdsFromWave = 1;
            // With no soldier recruited, 12 s are expected to pass with no zombie alive.
            Run(12);
            Assert.Equal(0, Alive);
            var soldier = Recruit("Spot2").GetComponent<Soldier>();
            RunUntil(() => Alive > 0, 10);
            var zombie = Object.FindObjectsOfType<Zombie>().First();
            float far = Vector3.Distance(zombie.transform.position, soldier.transform.position);
            Run(2);
            // After 2 s the zombie is expected to be dead or closer to the soldier than it was.
            Assert.True(zombie.dead || Vector3.Distance(zombie.transform.position, soldier.transform.position) < far);

            // A zombie spawned one unit to the soldier's right is expected to hurt it within 3 s.
            GameObject.Find("Player/Scripts").GetComponent<SpawnerData>().SpawnZombie(soldier.transform.position + Vector3.right);
            RunUntil(() => soldier.HP < soldier.maxHP, 3);

            RunUntil(() => MonsterScript.instance.dog.length > 1 && MonsterScript.instance.bird.length > 1, 60);
            // At least one bird is expected at a height of exactly 4.
            Assert.Contains(Object.FindObjectsOfType<Zombie>(), z => z.kind == Zombie.Kind.Bird && z.transform.position.y == 4);
            NoErrors();
        }

        [Fact]
        public void TheLastWaveEndsInVictoryWithCashBestResultAndWaveMaxSaved()
        {
            // Wave 14 and 600 mission cash are saved beforehand, so the mission starts on its last
            // wave.
            SaveWrapper.SetInt("Cash", 1000);
            SaveWrapper.SetInt("SaveMission2", 14);
            SaveWrapper.SetInt("MCash2", 600);
            StartMission(2);
            Waves.zombies = 1;
            Waves.zombiesPerWave = 0;
            Recruit("Spot1");
            Assert.Contains(" 14/14", Team.UI_Text.text);
            Assert.True(MissionManager.LastWave());
            // A boss comes with the last wave; everything is blown up as it comes.
            RunUntil(() => Object.FindObjectsOfType<Zombie>().Any(z => z.boss), 10);
            Frames(1);
            // One frame after it appears, the boss is expected to be named "b".
            Assert.Equal("b", Object.FindObjectsOfType<Zombie>().First(z => z.boss).name);
            RunUntil(() =>
            {
                // The hit is repeated on every half-second check until the mission's save key is
                // gone, which marks the end of the mission.
                MonsterScript.instance.HitMonster(Vector3.zero, 100, new Vector4(0, 0, 0, -100000));
                return !SaveWrapper.HasKey("SaveMission2");
            }, 30);
            int won = Team.GetCash();
            // The reward won must be at least 1300; with 1400 won, the saved Cash is expected to
            // be 2400.
            Assert.True(won >= 500 + 800, "boss reward paid: " + won);
            Assert.Equal(1000 + won, SaveWrapper.GetInt("Cash"));
            Assert.Equal(won, SaveWrapper.GetInt("Mission2"));
            Assert.Equal(14, SaveWrapper.GetInt("WaveMax2"));
            // A best wave of 14 on mission 2 is expected to give 3 stars.
            Assert.Equal(3, MissionManager.GetStars(2, SaveWrapper.GetInt("WaveMax2")));
        }

        [Fact]
        public void AMissionSavedAtAWaveComesBackAfterARestartAndAbortLeavesIt()
        {
            StartMission(1);
            Waves.zombies = 1;
            Waves.zombiesPerWave = 0;
            var spot = GameObject.Find("Spots/Spot3").transform.position;
            Recruit("Spot3");
            int paid = Team.GetCash();
            RunUntil(() => MissionManager.wave == 2, 60);
            Run(1);
            // One kill, then the refill between waves; the next wave is saved as it starts.
            Assert.Equal(paid + 15 + Waves.bonus, Team.GetCash());
            Assert.Contains(Trl.Get("tWave") + " 2/12", Team.UI_Text.text);
            Assert.Equal(2, SaveWrapper.GetInt("WaveMax1"));
            int cash = SaveWrapper.GetInt("MCash1");
            // The mission cash saved when wave 2 starts matches the team's cash.
            Assert.Equal(Team.GetCash(), cash);

            // A new start of the program: only what was written to the file is known.
            PlayerPrefs.Load();
            StartMission(1);
            Assert.Equal(1, Team.Count());
            // Only z is compared with the recruit spot, to one decimal place.
            Assert.Equal(spot.z, Object.FindObjectsOfType<Soldier>().Single().transform.position.z, 1);
            Assert.Equal(cash, Team.GetCash());
            Assert.Contains(Trl.Get("tWave") + " 2/12", Team.UI_Text.text);

            GameObject.Find("scripts").SendMessage("EndGame");
            Frames(1);
            Assert.Equal("mainmenu", Engine.ActiveScene);
            Assert.False(SaveWrapper.HasKey("SaveMission1"));
            PlayerPrefs.Load();
            Assert.False(SaveWrapper.HasKey("SaveMission1"));
        }

        [Fact]
        public void MissionFiguresFollowMissionDifficultyAndWave()
        {
            MissionManager.mission = 3;
            MissionManager.difficulty = 4;
            MissionManager.SetWave(3);
            // With mission 3, difficulty 4 and wave 3, the expected HP is (90 + 32) * 3 = 366.
            Assert.Equal((90 + 2 * 16) * 3, MissionManager.GetZombieHP());
            // The suffix 4003 matches difficulty 4 with mission 3, as WaveMax2 matches difficulty
            // 0 with mission 2.
            Assert.Equal(3, SaveWrapper.GetInt("WaveMax4003"));
            MissionManager.SetWave(2);
            // Setting a lower wave leaves the saved best wave at 3.
            Assert.Equal(3, SaveWrapper.GetInt("WaveMax4003"));

            var rig = new GameObject("Rig").transform;
            rig.position = new Vector3(-100, 5, 100);
            MissionManager.ClampCamera(rig, 10);
            // The x of -100 is clamped to -30 and the z of 100 to 20, while y stays 5.
            Assert.Equal(new Vector3(-30, 5, 20), rig.position);
        }
    }
}
