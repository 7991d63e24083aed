/*
 * Runs the mission scene's monster system end to end, then checks MonsterScript's target queries
 * on a registry built by hand. The first test loads the mission scene and spawns monsters through
 * Spawn. It then puts one monster through hits, freezing, fire, acid, an electro chain, feeding
 * and kills in turn, checking HP, cash, alive count and sounds after each step. The second test
 * puts a MonsterScript on a bare GameObject, registers positioned objects and checks which one
 * each query returns. Dispose zeroes MissionManager's static mission settings so the next test
 * starts from mission 0.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The monster component in the host's "mission" scene, and MonsterScript's target queries.</summary>
    public class MonsterTests : GameTest
    {
        public override void Dispose()
        {
            // These MissionManager fields are static, so a mission number set here would otherwise
            // carry into later tests; the chained assignment zeroes all three before the base
            // cleanup runs.
            MissionManager.mission = MissionManager.difficulty = MissionManager.wave = 0;
            base.Dispose();
        }

        /// <summary>
        /// Instantiates the prefab and runs one frame so the monster's start-up sets its HP. It
        /// checks that HP equals the mission's zombie HP times the prefab's hpMul, then overwrites
        /// it with hp so damage can be counted from a round number.
        /// </summary>
        static Zombie Spawn(Object prefab, Vector3 pos, float hp)
        {
            var z = ((GameObject)Object.Instantiate(prefab, pos, Quaternion.identity)).GetComponent<Zombie>();
            Frames(1);
            Assert.Equal(MissionManager.GetZombieHP() * z.hpMul, z.hp);
            z.hp = hp;
            return z;
        }

        /// <summary>
        /// Searches every clip recorded as played so far, so a clip played earlier in the test also
        /// counts.
        /// </summary>
        static bool Heard(string clip) { return AudioSource.Played.Any(p => p.clip == clip); }

        [Fact]
        public void AMonsterTakesEveryKindOfHitAndDiesPayingItsReward()
        {
            // Set before Load so the scene's start-up already sees mission 1.
            MissionManager.mission = 1;
            Load("mission");
            var team = TeamManager.instance;
            var ms = MonsterScript.instance;
            GameObject zombiePrefab = GameObject.Find("Player/Scripts").GetComponent<SpawnerData>().prefab[0];
            var z = Spawn(zombiePrefab, new Vector3(0, 0, 20), 1000);
            Assert.Equal(2, ms.AliveZombieNum());

            // The three hits take 1000 to 975, 25 in all: 10 and 10 by magnitude from the two Hit
            // messages, and 5 from the bulldozer.
            z.SendMessage("Hit", new Vector4(-1, 0, 20, 10));
            z.SendMessage("Hit", new Vector4(-1, 0, 20, -10));
            z.SendMessage("HitByBulldozer", new Vector4(0, 0, 20, 5));
            Assert.Equal(975, z.hp);

            var body = z.GetComponentInChildren<Renderer>();
            // Freezing within radius 2 for 1 second renames the monster to "f" and swaps its body
            // shader, and the freezer query then skips it. After 1.1 s the name and shader are
            // back; the ?. allows for a null shader.
            ms.FreezeMonster(z.transform.position, 2, 1);
            Assert.Equal("f", z.name);
            Assert.Equal("Frozen", body.material.shader.name);
            Assert.Null(ms.GetNearestMonsterForFreezer(z.transform.position, 2));
            Run(1.1f);
            Assert.NotEqual("f", z.name);
            Assert.NotEqual("Frozen", body.material.shader?.name);

            z.hp = 1000;
            // From 1000, burning for 3.5 s must leave 965 to 975, so the fire deals 25 to 35 in
            // total; the band allows for frame timing.
            ms.SetFireMonster(z.transform.position, 2, 10);
            Run(3.5f);
            Assert.InRange(z.hp, 965, 975);
            // An acid grenade bursts where it lands (no area hit without its thrower's MonsterScript); its pool burns a while.
            var acid = (GameObject)Object.Instantiate(Resources.Load("AcidGrenade"), z.transform.position, Quaternion.identity);
            // The pool takes about another 10 HP within 1.55 s (from 965..975 to 955..965), and 7
            // s later it has been destroyed.
            acid.GetComponent<Grenade>().SetTarget(z.transform.position);
            Run(1.55f);
            Assert.InRange(z.hp, 955, 965);
            Run(7f);
            Assert.Null(GameObject.Find("AcidPool(Clone)"));

            var z2 = Spawn(zombiePrefab, z.transform.position + Vector3.right, 1000);
            float before = z.hp;
            // The chain deals 25 to the start monster and also reaches z2, one unit away, taking
            // it from 1000 to 975.
            ms.ElectroChain(Vector3.zero, z.gameObject, 3, new GameObject("Bolt"), 25);
            Assert.Equal(before - 25, z.hp);
            Assert.Equal(975, z2.hp);

            // Fed, it stays put even with a soldier to walk to; then it walks.
            team.SendMessage("ProcessSpot", GameObject.Find("Spots/Spot1"));
            // A soldier on a spot gives the monster somewhere to walk; the confirm window is
            // accepted only when the scene shows it.
            team.SendMessage("SpawnMember", 1);
            if (team.confirmWindow.activeSelf) team.SendMessage("ButtonYes");
            Vector3 at = z.transform.position;
            // Feeding within radius 2 for 2 seconds holds the monster still: at 1.5 s it has not
            // moved, and by 3 s it has.
            ms.FeedMonster(at, 2, 2);
            Run(1.5f);
            Assert.Equal(at, z.transform.position);
            Run(1.5f);
            Assert.NotEqual(at, z.transform.position);

            int cash = team.GetCash();
            float reward = team.GetCashZombie();
            int alive = ms.AliveZombieNum();
            // HP 5 against a 10-damage hit kills it. The dead flag is set, the alive count drops
            // by one, the object leaves the enemy list, and the reward is paid once, truncated to
            // int.
            z.hp = 5;
            z.SendMessage("Hit", new Vector4(0, 0, 0, 10));
            Assert.True(z.dead);
            Assert.Equal(alive - 1, ms.AliveZombieNum());
            Assert.DoesNotContain(z.gameObject, ms.enemy.ToBuiltin(typeof(object)) as object[]);
            Assert.Equal(cash + (int)reward, team.GetCash());
            // An explosion's kill pays double.
            cash = team.GetCash();
            // The same kill with a negative fourth component pays twice the truncated reward.
            z2.hp = 5;
            z2.SendMessage("Hit", new Vector4(0, 0, 0, -10));
            Assert.Equal(cash + 2 * (int)reward, team.GetCash());
            Run(0.3f);
            Assert.True(Heard("zombie1") || Heard("zombie2"));
            // Within 0.3 s a death sound has played and the dead object has been destroyed, so
            // Unity's null check on z is false.
            Assert.False(z);

            // Boss and dog start with 1 HP so one hit kills each. The boss kill pays a flat 800
            // rather than the zombie reward, and the dog kill shrinks the dog list from 2 to 1.
            var boss = Spawn(GameObject.Find("scripts").GetComponent<WaveManager>().bossPrefab, new Vector3(0, 0, 25), 1);
            var dog = Spawn(Resources.Load("ZombieDog"), new Vector3(5, 0, 25), 1);
            Assert.Equal("b", boss.name);
            Assert.Equal(2, ms.dog.length);
            cash = team.GetCash();
            boss.SendMessage("Hit", new Vector4(0, 0, 0, 10));
            Assert.Equal(cash + 800, team.GetCash());
            dog.SendMessage("Hit", new Vector4(0, 0, 0, 10));
            Assert.Equal(1, ms.dog.length);
            Run(2.5f);
            Assert.True(Heard("zombieBoss"));
        }

        [Fact]
        public void TargetQueriesAnswerFromTheRegistry()
        {
            // Built without a scene, so the registry holds only what this test adds.
            var ms = new GameObject("Monsters", typeof(MonsterScript)).GetComponent<MonsterScript>();
            GameObject At(string name, float x, float y, float z)
            {
                var go = new GameObject(name);
                go.transform.position = new Vector3(x, y, z);
                return go;
            }
            GameObject zb = At("z", 0, 0, 5), boss = At("b", 0, 0, 8), crawler = At("c", 0.5f, 0, 3), frozen = At("f", -3, 0, 0);
            GameObject dog = At("d", 0, 0, -4), bird = At("r", 0, 4, 2);
            foreach (var e in new[] { zb, boss, crawler, frozen }) ms.AddMonster(e);
            ms.AddDog(dog);
            ms.AddBird(bird);
            Vector3 o = Vector3.zero, ahead = Vector3.forward;

            // The frozen object at distance 3 just beats the crawler at about 3.04, so the tower,
            // general and ground queries return it.
            Assert.Same(frozen, ms.GetNearestMonsterTower(o, 10));
            Assert.Same(frozen, ms.GetNearestMonster(o, 10));
            // From z = -5 with range 3, only the dog (distance 1) is in reach, so dogs are
            // searched by GetNearestMonster.
            Assert.Same(dog, ms.GetNearestMonster(o + 5 * Vector3.back, 3));
            Assert.Same(frozen, ms.GetNearestMonsterGround(o, 10));
            // The crawler is returned though the object named "f" is nearer, so the freezer query
            // skips it.
            Assert.Same(crawler, ms.GetNearestMonsterForFreezer(o, 10));
            // The boss at 8 is found within 10. Within 7 it is out of reach, and the nearest other
            // monster, the frozen one, comes back instead.
            Assert.Same(boss, ms.GetNearestBoss(o, 10));
            Assert.Same(frozen, ms.GetNearestBoss(o, 7));
            // The bird at about 4.47 wins over the frozen monster at 3.
            Assert.Same(bird, ms.GetNearestBirdOrMonster(o, 5));
            // Both the crawler (about 3.04 away, inside the 0.9 cone) and the boss lie in the
            // cone, yet zb is returned, so the pick is not simply the nearest. At range 4.5 the
            // crawler is the only one left in reach.
            Assert.Same(zb, ms.GetMonsterInCone(o, ahead, 0.9f, 10));
            Assert.Same(crawler, ms.GetMonsterInCone(o, ahead, 0.9f, 4.5f));
            Assert.Null(ms.GetMonsterInFrontDist(o, ahead, 4, false));
            Assert.Same(crawler, ms.GetMonsterInFrontDist(o, ahead, 4, true));
            Assert.Same(frozen, ms.GetMonsterSentryGun(o, 4));
            Assert.Same(zb, ms.GetMonsterTower(o, 6));
            Assert.Same(zb, ms.GetZombieInRange(o, 6));
            Assert.Same(zb, ms.FindTargetForBazooka(o, 6, 4));
            Assert.Same(dog, ms.FindTargetForBazooka(o, 4.5f, 3.9f));
            // The dog at distance 4 is in range but not returned, and the boss at 8 is out of
            // range. The crawler comes before the nearer frozen object, and the unfilled slots of
            // the length-4 array stay null.
            Assert.Equal(new[] { crawler, frozen, null, null }, ms.Get_n_Monsters(o, 6, 4, zb));

            ms.Remove(frozen);
            ms.RemoveDog(dog);
            Assert.Equal(4, ms.AliveZombieNum());
            // With the frozen one removed, the crawler at about 3.04 is the nearest.
            Assert.Same(crawler, ms.GetNearestMonster(o, 10));
            Assert.True(ms.CanAddBird() && ms.CanAddMonster());
        }
    }
}
