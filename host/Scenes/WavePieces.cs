// The mission's monsters and waves in the host's "mission" scene: the monster placeholder prefabs, the
// "Player" prefab CreatePlayer makes ("Player/Scripts" with SpawnerData's zombies), the Spawner and
// WaveManager on "scripts", the zombies' voice; and a "Town" scene for BaseGenerator.
using StandIn;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Prefabs live under this inactive root, so they take no part in the scene; their copies are active.</summary>
        public static GameObject Prefabs(string name)
        {
            var root = new GameObject(name);
            root.SetActive(false);
            return root;
        }

        static GameObject Prefab(GameObject holder, string name, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(holder.transform, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A monster prefab: its Zombie, a NavMeshAgent for walkers, and a body whose skin GetRandomTexture picks.</summary>
        static GameObject Monster(GameObject holder, string name, Zombie.Kind kind, float hpMul, float speed)
        {
            var go = Prefab(holder, name, typeof(Zombie));
            if (kind != Zombie.Kind.Bird) go.AddComponent<NavMeshAgent>();
            var z = go.GetComponent<Zombie>();
            z.kind = kind;
            z.hpMul = hpMul;
            z.speed = speed;
            var body = Prefab(go, "Body", typeof(MeshRenderer), typeof(GetRandomTexture));
            body.GetComponent<GetRandomTexture>().textures = new Texture[] { new Texture2D(4, 4) { name = name + "Skin" } };
            return go;
        }

        static partial void BuildWavePieces()
        {
            GameObject holder = Prefabs("WavePrefabs");
            GameObject zombie = Monster(holder, "Zombie", Zombie.Kind.Zombie, 1, 1.5f);
            GameObject crawler = Monster(holder, "Crawler", Zombie.Kind.Zombie, 0.7f, 1f);
            crawler.GetComponent<Zombie>().crawler = true;
            GameObject boss = Monster(holder, "Boss", Zombie.Kind.Zombie, 10, 1f);
            boss.GetComponent<Zombie>().boss = true;
            boss.GetComponent<Zombie>().damage = 40;
            Resources.Register("ZombieDog", Monster(holder, "ZombieDog", Zombie.Kind.Dog, 0.5f, 3f));
            Resources.Register("Raven", Monster(holder, "Raven", Zombie.Kind.Bird, 0.3f, 2.5f));
            Resources.Register("Frozen", new Shader { name = "Frozen" });

            GameObject player = Prefab(holder, "Player");
            GameObject data = Prefab(player, "Scripts", typeof(SpawnerData));
            data.GetComponent<SpawnerData>().prefab = new[] { zombie, zombie, crawler };
            Resources.Register("Player", player);
            Make("CreatePlayer", typeof(CreatePlayer));

            // The spawn zone is the scripts object's footprint, away from the spots.
            GameObject scripts = GameObject.Find("scripts") ?? Make("scripts");
            scripts.transform.position = new Vector3(0, 0, 20);
            scripts.transform.localScale = new Vector3(10, 1, 4);
            scripts.AddComponent<MeshRenderer>();
            scripts.AddComponent<Spawner>();
            scripts.AddComponent<WaveManager>().bossPrefab = boss;

            var voice = Make("ZombieVoice", typeof(AudioSource), typeof(zombieSFX));
            var sfx = voice.GetComponent<zombieSFX>();
            sfx.sfx = new[] { new AudioClip { name = "zombie1" }, new AudioClip { name = "zombie2" } };
            sfx.sfxBoss = new[] { new AudioClip { name = "zombieBoss" } };
            voice.GetComponent<AudioSource>().playOnAwake = false;
        }

        static partial void RegisterWaveScenes()
        {
            // BaseGenerator's town: one placeholder block of each kind; GenerateTown(6, 5) builds it.
            Engine.RegisterScene("Town", () =>
            {
                MainCamera();
                GameObject holder = Prefabs("Blocks");
                var gen = Make("Town", typeof(BaseGenerator)).GetComponent<BaseGenerator>();
                gen.bE = new[] { Prefab(holder, "E") };
                gen.bI = new[] { Prefab(holder, "I") };
                gen.bL = new[] { Prefab(holder, "L") };
                gen.bT = new[] { Prefab(holder, "T") };
                gen.bX = new[] { Prefab(holder, "X") };
                gen.hide = Make("Hide");
                gen.GenerateTown(6, 5);
            });
        }
    }
}
