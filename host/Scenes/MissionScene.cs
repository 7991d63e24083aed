// The "mission" scene: the "Team" (TeamManager, MonsterScript, PinchZoom and the camera rig), its UI on
// a UI camera (MUI buttons that send the team its messages), spots, the ammo crate, a commander, an APC, a
// bulldozer, the "scripts" object and the unit prefabs the scripts load or the SetupSoldier entries name.
// The monsters and waves come from BuildWavePieces (host/Scenes/WavePieces.cs).
using StandIn;
using UnityEngine;
using UnityEngine.AI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// A partial method declaration. BuildMission calls it after waking the scene objects;
        /// under C# rules the call is removed at compile time if no part of the class implements
        /// it.
        /// </summary>
        static partial void BuildWavePieces();

        /// <summary>
        /// Each name is added to the soldier prefab's Animation as both the clip's name and its
        /// key. The clips are built with only a name set.
        /// </summary>
        static readonly string[] soldierClips = { "MD-butcher-Fire", "MD-butcher-Idle", "MD-soldierAim-Kalach", "MD-soldierAim-Pistol", "MD-soldierAim-Rifle", "MD-soldierAim-chainsaw", "MD-soldierDecoy", "MD-soldierDie", "MD-soldierFire-Kalach", "MD-soldierFire-M16", "MD-soldierFire-Pistol", "MD-soldierFire-Rifle", "MD-soldierFire-Shotgun", "MD-soldierFire-chainsaw", "MD-soldierIdle-Kalach", "MD-soldierIdle-Shotgun", "MD-soldierRPG_Aim", "MD-soldierReload", "MD-soldierReload-Pistol", "MD-soldierSprint", "MD-soldierTVCamera", "MD-swat-Idle", "MD-swat-Strike" };

        /// <summary>
        /// Set in BuildMission before the first MButton call. MButton positions every button from
        /// it, so calling MButton earlier in a build would use the previous load's camera, or null
        /// on the first load.
        /// </summary>
        static Transform uiCamera;
        /// <summary>
        /// The next free grid cell. Being static, it outlives a scene load, which is why
        /// BuildMission resets it to 0 first.
        /// </summary>
        static int uiCell;

        static GameObject MChild(GameObject parent, string name, params System.Type[] components)
        {
            // Parented before its components are added, so a prefab under an inactive root does not wake.
            var go = new GameObject(name);
            // A null or destroyed parent fails Unity's bool test and leaves the object at the
            // root.
            if (parent) go.transform.SetParent(parent.transform, false);
            // Components are added in the order given, so a later one in the list can find the
            // earlier ones.
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        static TextMesh MText(GameObject parent, string name, string text = "")
        {
            // Each text gets its own MeshRenderer next to the TextMesh. characterSize 0.05 is the
            // same for every text made here.
            var t = MChild(parent, name, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
            t.characterSize = 0.05f;
            t.text = text;
            return t;
        }

        /// <summary>A button in the next cell of the UI camera's grid (rows along the top and bottom of the
        /// screen, the middle left to the map): a MUI collider whose click sends target the message (with
        /// the int, if given), and a "Text" label that takes a price.</summary>
        static GameObject MButton(GameObject parent, string name, GameObject target, string function, int? param = null)
        {
            var go = MChild(parent, name, typeof(BoxCollider));
            go.layer = LayerMask.NameToLayer("MUI");
            // The grid has 12 columns and these six rows, 72 cells in all. This scene uses 62 of
            // them, and a 73rd call would index past the array.
            float[] rows = { 1.6f, 1.3f, 1.0f, -1.0f, -1.3f, -1.6f };
            // The position is set in world space from the UI camera, so the parent's placement
            // does not move the button. Example: cell 13 is column 1, row 1, giving camera +
            // (-2.13, 1.3, 3).
            go.transform.position = uiCamera.position + new Vector3(-2.6f + uiCell % 12 * 0.47f, rows[uiCell / 12], 3f);
            uiCell++;
            go.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.25f, 0.05f);
            // Three cases. A target with no int gets MUI_click_CallFunction. A target with an int
            // gets MUI_click_CallFunction_Int carrying param. A null target gets no click script,
            // leaving only collider and label, as for Center and EffectsLevel.
            if (target && param == null)
            {
                var c = go.AddComponent<MUI_click_CallFunction>();
                c.objectToCall = target; c.functionToCall = function;
            }
            else if (target)
            {
                var c = go.AddComponent<MUI_click_CallFunction_Int>();
                c.objectToCall = target; c.functionToCall = function; c.param = param.Value;
            }
            // The label is a child named "Text" holding the button's name. SoldierMenu's texts and
            // the heal button's text are found by that name, so renaming it breaks those lookups.
            MText(go, "Text", name).gameObject.AddComponent<SetupText>();
            return go;
        }

        /// <summary>
        /// A one-element array holding an AudioClip that has only its name set.
        /// </summary>
        static AudioClip[] Clips(string name) { return new[] { new AudioClip { name = name } }; }

        /// <summary>
        /// After the name come delay, damage, range, accuracy and maxRounds. The empty Fire and
        /// MissileFake children are handed to the gun as its objects.
        /// </summary>
        static GameObject MGun(GameObject holder, string name, float delay, float damage, float range, float accuracy, int rounds, bool register = true)
        {
            var go = MChild(holder, name, typeof(AudioSource), typeof(Gun));
            var gun = go.GetComponent<Gun>();
            gun.gunName = name; gun.delay = delay; gun.damage = damage; gun.range = range; gun.accuracy = accuracy; gun.maxRounds = rounds;
            gun.fire = MChild(go, "Fire");
            gun.missileFake = MChild(go, "MissileFake");
            // Turret guns pass false: all four are named "Gun", so registering them would put four
            // objects under one name.
            if (register) Resources.Register(name, go);
            return go;
        }

        static GameObject MGrenade(GameObject holder, string name, int upgradeable, float speed)
        {
            var go = MChild(holder, name, typeof(Grenade));
            var g = go.GetComponent<Grenade>();
            // damageRange is 4 for every grenade. Only upgradeable and speed vary, and speed is 7
            // except for the airstrike bomb at 35.
            g.upgradeable = upgradeable; g.speed = speed; g.damageRange = 4;
            Resources.Register(name, go);
            return go;
        }

        /// <summary>A turret prefab; its gun is built in place (not a copy of a gun prefab, which would wake and
        /// take the upgrades twice). It has no collider: a tap on its spot reaches the spot.</summary>
        static GameObject MTurret(GameObject holder, string name, float delay, float damage, float range)
        {
            var go = MChild(holder, name, typeof(SentryGun));
            var sg = go.GetComponent<SentryGun>();
            // The name gets a "t" prefix, so "SentryGun" becomes "tSentryGun", the same string as
            // the matching recruit row's myName.
            sg.myName = "t" + name;
            sg.barrel = MChild(go, "Barrel").transform;
            sg.targ = MChild(sg.barrel.gameObject, "Target").transform;
            // The gun is built under the barrel with accuracy 1 and 0 rounds and is left
            // unregistered.
            sg.gun = MGun(sg.barrel.gameObject, "Gun", delay, damage, range, 1, 0, false).GetComponent<Gun>();
            Resources.Register(name, go);
            return go;
        }

        static partial void RegisterMissionScenes()
        {
            // Only the mission scene is registered here; its builder runs on each load.
            Engine.RegisterScene("mission", BuildMission);
        }

        static void BuildMission()
        {
            // Each load starts the button grid again from the first cell.
            uiCell = 0;
            // Objects are built inactive and woken together at the end, once their fields are set.
            var prefabs = Prefabs("MissionPrefabs");

            // ---- unit prefabs ----
            var missile = MChild(prefabs, "Missile", typeof(Missile));
            // The same Missile object also serves below as the drone's rocket, the M16 row's
            // grenade prefab and the bazooka row's missile.
            Resources.Register("Missile", missile);
            var pistol = MGun(prefabs, "Pistol", 0.9f, 50, 12, 1, 6);
            var rifle = MGun(prefabs, "Rifle", 0.5f, 40, 15, 0.6f, 20);
            var shotgun = MGun(prefabs, "Shotgun", 1.2f, 120, 9, 0.4f, 4);
            // Type flags are set on the prefab's Gun after MGun returns. The ones used here are
            // shotgun, melee, chainsaw, freeze, electro and napalm.
            shotgun.GetComponent<Gun>().shotgun = true;
            var sniper = MGun(prefabs, "Sniper", 2f, 300, 25, 1, 5);
            var machinegun = MGun(prefabs, "Machinegun", 0.2f, 30, 14, 0.7f, 50);
            var chainsaw = MGun(prefabs, "Chainsaw", 0.4f, 150, 2, 1, 0);
            chainsaw.GetComponent<Gun>().melee = true; chainsaw.GetComponent<Gun>().chainsaw = true;
            var cleaver = MGun(prefabs, "Cleaver", 0.8f, 200, 2.5f, 1, 0);
            cleaver.GetComponent<Gun>().melee = true;
            var rpg = MGun(prefabs, "RPG", 2.5f, 400, 20, 1, 1);
            var freezer = MGun(prefabs, "Freezer", 1.5f, 0, 12, 1, 0);
            freezer.GetComponent<Gun>().freeze = true;
            var electro = MGun(prefabs, "Electro", 1f, 150, 12, 1, 0);
            electro.GetComponent<Gun>().electro = true;
            var flame = MGun(prefabs, "Flamethrower", 0.3f, 40, 8, 1, 0);
            flame.GetComponent<Gun>().napalm = true;

            var grenade = MGrenade(prefabs, "Grenade", 1, 7);
            var molotov = MGrenade(prefabs, "Molotov", 3, 7);
            molotov.GetComponent<Grenade>().setFire = true;
            // The Fire and AcidPool objects are children of the prefab root but are not
            // registered; they reach the game only through explPrefab.
            molotov.GetComponent<Grenade>().explPrefab = MChild(prefabs, "Fire", typeof(DestroySelfMolotov));
            var dynamite = MGrenade(prefabs, "Dynamite", 2, 7);
            var acid = MGrenade(prefabs, "AcidGrenade", 4, 7);
            acid.GetComponent<Grenade>().explPrefab = MChild(prefabs, "AcidPool", typeof(Acid), typeof(destroyThisTimed));
            var freeze = MGrenade(prefabs, "FreezeGrenade", 4, 7);
            freeze.GetComponent<Grenade>().setFreeze = true;
            var bomb = MGrenade(prefabs, "AirstrikeBomb", 5, 35);

            // The turret guns repeat hand-gun numbers. SentryGun uses Machinegun's 0.2, 30 and 14,
            // SentryFlamethrower uses Flamethrower's, SentryHeavy uses Sniper's and SentryTesla
            // uses Electro's.
            var turret = MTurret(prefabs, "SentryGun", 0.2f, 30, 14);
            var turretFlame = MTurret(prefabs, "SentryFlamethrower", 0.3f, 40, 8);
            turretFlame.GetComponent<SentryGun>().flamethrower = true;
            // Napalm here, and electro for the Tesla below, is set on both the turret and its
            // inner Gun, because that Gun was built in place with default flags.
            turretFlame.GetComponent<SentryGun>().gun.napalm = true;
            var turretHeavy = MTurret(prefabs, "SentryHeavy", 2f, 300, 25);
            var turretTesla = MTurret(prefabs, "SentryTesla", 1f, 150, 12);
            turretTesla.GetComponent<SentryGun>().tesla = true;
            turretTesla.GetComponent<SentryGun>().gun.electro = true;

            Resources.Register("range_circle", MChild(prefabs, "range_circle", typeof(MeshRenderer)));

            var info = MChild(prefabs, "SoldierInfo", typeof(SoldierInfo)).GetComponent<SoldierInfo>();
            info.pivot = MChild(info.gameObject, "Pivot");
            info.HPg = MChild(info.pivot, "HPg", typeof(MeshRenderer));
            info.HPr = MChild(info.pivot, "HPr", typeof(MeshRenderer));
            info.rank = new GameObject[4];
            // Four rank markers, Rank1 to Rank4, placed under the pivot alongside the HP bars.
            for (int i = 0; i < 4; i++) info.rank[i] = MChild(info.pivot, "Rank" + (i + 1), typeof(MeshRenderer));
            Resources.Register("SoldierInfo", info.gameObject);

            var soldierGo = MChild(prefabs, "Soldier", typeof(AudioSource), typeof(NavMeshAgent), typeof(BoxCollider), typeof(SetupClass), typeof(Soldier));
            soldierGo.tag = "soldier";
            // The collider is 0.8 by 2 by 0.8 and centred one unit up, so it runs from the feet at
            // y 0 to y 2.
            soldierGo.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2, 0.8f);
            soldierGo.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            var rig = soldierGo.GetComponent<SetupClass>();
            rig.character = MChild(soldierGo, "Character", typeof(Animation));
            foreach (string clip in soldierClips) rig.character.GetComponent<Animation>().AddClip(new AnimationClip { name = clip }, clip);
            rig.Body = MChild(rig.character, "Body", typeof(SkinnedMeshRenderer)).GetComponent<Renderer>();
            rig.Helmet = MChild(rig.character, "Helmet", typeof(MeshRenderer));
            rig.ShieldHandle = MChild(rig.character, "ShieldHandle").transform;
            rig.GunHandle = MChild(rig.character, "GunHandle").transform;
            var soldier = soldierGo.GetComponent<Soldier>();
            soldier.setup = rig;
            soldier.sfx = Clips("hit");
            soldier.reloadSFX = new AudioClip { name = "reload" };
            // Five counts. That matches the five grenade prefabs wired on the next two lines and
            // the five count columns of the recruit table.
            soldier.grenades = new int[5];
            soldier.grenadePrefab = grenade; soldier.molotovPrefab = molotov; soldier.dynamitePrefab = dynamite;
            soldier.grenadeAcidPrefab = acid; soldier.grenadeFreezePrefab = freeze;
            soldier.grenadeRange = MChild(soldierGo, "GrenadeRange", typeof(MeshRenderer));
            soldier.selection = MChild(soldierGo, "Selection", typeof(MeshRenderer));
            Resources.Register("Soldier", soldierGo);

            var drone = MChild(prefabs, "Drone", typeof(AudioSource), typeof(Drone)).GetComponent<Drone>();
            // A one-element barrel array. The drone's rocket is the shared Missile prefab.
            drone.barrel = new[] { MChild(drone.gameObject, "Barrel").transform };
            drone.firePrefab = MChild(prefabs, "DroneFire");
            drone.rocketPrefab = missile;
            Resources.Register("Drone", drone.gameObject);

            // The recruit list: name, price, HP, gun; grenades, molotovs, dynamite, acid and freeze
            // grenades; then the kind (7, 8, 11 and 15 turrets, 17 the decoy, 18 the TV man, 24-27
            // commanders, 28-31 heroes).
            var setups = MChild(prefabs, "SetupSoldiers");
            // Each row is read by position and unboxed with exact casts. Price, HP and the five
            // counts must be int literals: unboxing a 100f or 100L as int throws
            // InvalidCastException. The special settings below address rows by index, so inserting
            // a row shifts them all.
            object[][] table =
            {
                new object[] { "tSoldier", 100, 100, pistol, 1, 0, 0, 0, 0 },
                new object[] { "tRifleman", 200, 100, rifle, 1, 0, 0, 0, 0 },
                new object[] { "tM16", 300, 120, rifle, 2, 0, 0, 0, 0 },
                new object[] { "tGunslinger", 250, 100, pistol, 1, 0, 0, 0, 0 },
                new object[] { "tShotgunner", 300, 120, shotgun, 1, 0, 0, 0, 0 },
                new object[] { "tSniper", 500, 80, sniper, 0, 0, 0, 0, 0 },
                new object[] { "tMachinegunner", 600, 150, machinegun, 1, 0, 0, 0, 0 },
                new object[] { "tSentryGun", 400, 100, machinegun, 0, 0, 0, 0, 0 },
                new object[] { "tSentryFlamethrower", 600, 100, flame, 0, 0, 0, 0, 0 },
                new object[] { "tGrenadier", 400, 100, pistol, 4, 0, 2, 0, 0 },
                new object[] { "tChainsaw", 300, 200, chainsaw, 0, 0, 0, 0, 0 },
                new object[] { "tSentryHeavy", 800, 100, sniper, 0, 0, 0, 0, 0 },
                new object[] { "tBazooka", 700, 100, rpg, 0, 0, 0, 0, 0 },
                new object[] { "tButcher", 350, 250, cleaver, 0, 0, 0, 0, 0 },
                new object[] { "tFirestarter", 400, 120, machinegun, 0, 3, 0, 0, 0 },
                new object[] { "tSentryTesla", 900, 100, electro, 0, 0, 0, 0, 0 },
                new object[] { "tButcher2", 500, 300, cleaver, 0, 0, 0, 0, 0 },
                new object[] { "tDecoy", 50, 500, pistol, 0, 0, 0, 0, 0 },
                new object[] { "tTVMan", 0, 100, pistol, 0, 0, 0, 0, 0 },
                new object[] { "tFreezer", 600, 120, freezer, 0, 0, 0, 0, 0 },
                new object[] { "tSwat", 500, 200, cleaver, 0, 0, 0, 0, 0 },
                new object[] { "tElectro", 700, 120, electro, 0, 0, 0, 0, 0 },
                new object[] { "tAcidman", 500, 120, rifle, 0, 0, 0, 3, 0 },
                new object[] { "tIceman", 500, 120, rifle, 0, 0, 0, 0, 3 },
                new object[] { "tCommander1", 1000, 150, pistol, 1, 0, 0, 0, 0 },
                new object[] { "tCommander2", 1000, 150, pistol, 1, 0, 0, 0, 0 },
                new object[] { "tCommander3", 1000, 150, pistol, 1, 0, 0, 0, 0 },
                new object[] { "tCommander4", 1000, 150, pistol, 1, 0, 0, 0, 0 },
                new object[] { "tHero1", 2000, 300, machinegun, 3, 0, 0, 0, 0 },
                new object[] { "tHero2", 2000, 300, shotgun, 3, 0, 0, 0, 0 },
                new object[] { "tHero3", 2000, 300, sniper, 3, 0, 0, 0, 0 },
                new object[] { "tHero4", 2000, 300, rpg, 3, 0, 0, 0, 0 },
            };
            var setupSoldier = new SetupSoldier[table.Length];
            for (int i = 0; i < table.Length; i++)
            {
                // Each entry is a SetupSoldier component on its own child, Setup0 to Setup31,
                // under SetupSoldiers.
                var s = setupSoldier[i] = MChild(setups, "Setup" + i, typeof(SetupSoldier)).GetComponent<SetupSoldier>();
                object[] r = table[i];
                s.myName = (string)r[0]; s.price = (int)r[1]; s.HP = (int)r[2]; s.gun = (GameObject)r[3];
                s.grenades = (int)r[4]; s.molotov = (int)r[5]; s.dynamite = (int)r[6]; s.acidGrenades = (int)r[7]; s.freezeGrenades = (int)r[8];
            }
            // Row 2 is tM16, whose grenade prefab is the Missile rather than the Grenade.
            setupSoldier[2].grenadePrefab = missile;
            // Rows 7, 8, 11 and 15 pair each sentry recruit with the turret prefab of the same
            // name without the "t".
            setupSoldier[7].sentryGun = true; setupSoldier[7].sentryGunPrefab = turret;
            setupSoldier[8].sentryGun = true; setupSoldier[8].sentryGunPrefab = turretFlame;
            setupSoldier[11].sentryGun = true; setupSoldier[11].sentryGunPrefab = turretHeavy;
            setupSoldier[15].sentryGun = true; setupSoldier[15].sentryGunPrefab = turretTesla;
            // Row 12 is tBazooka, row 17 tDecoy and row 18 tTVMan.
            setupSoldier[12].missile = missile;
            setupSoldier[17].decoy = true;
            setupSoldier[18].civil = true;
            // Row 20 is tSwat, the only row given a shield.
            setupSoldier[20].immuneToThrowers = true;
            setupSoldier[20].shieldPrefab = MChild(prefabs, "Shield", typeof(MeshRenderer));
            // Rows 24 to 27 are tCommander1 to tCommander4; their numbers are equal and only the
            // CommanderType differs.
            setupSoldier[24].commander = CommanderType.addRank;
            setupSoldier[25].commander = CommanderType.addExplosives;
            setupSoldier[26].commander = CommanderType.addElectric;
            setupSoldier[27].commander = CommanderType.medic;
            // The bound 32 is the table's length, so the heroes are the last four rows.
            for (int i = 28; i < 32; i++) setupSoldier[i].hero = true;

            // ---- the map ----
            var ground = Make("Ground", typeof(BoxCollider));
            // The box is 0.1 high and centred at y -0.05, so its top lies at y 0, the height the
            // vehicles stand on.
            ground.tag = "Ground";
            ground.transform.position = new Vector3(0, -0.05f, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(200, 0.1f, 200);
            var data = Make("Data");
            // The two corners span x -20 to 20 and z -30 to 30, and both sit under the Data
            // object.
            MChild(data, "CameraMin").transform.position = new Vector3(-20, 0, -30);
            MChild(data, "CameraMax").transform.position = new Vector3(20, 0, 30);
            var spots = Make("Spots");
            spots.SetActive(false);
            // Four spots in a line at x 3 and z -6, -2, 2 and 6, each with a 1 by 1 collider.
            // Their root stays inactive until the final wake.
            for (int i = 0; i < 4; i++)
            {
                var spot = MChild(spots, "Spot" + (i + 1), typeof(MeshRenderer), typeof(BoxCollider), typeof(Spot));
                spot.tag = "Spot";
                spot.transform.position = new Vector3(3, 0.1f, -6 + 4 * i);
                spot.GetComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
            }
            var box = Make("RewardBox");
            box.SetActive(false);
            MChild(box, "Crate", typeof(MeshRenderer));
            // transform.Find picks the crate by name, so it must match the "Crate" child made just
            // above.
            box.AddComponent<RewardManager>().box = box.transform.Find("Crate").gameObject;
            Make("Commander", typeof(Commander));

            var apc = Make("APC", typeof(AudioSource), typeof(BoxCollider));
            apc.SetActive(false);
            apc.tag = "Apc";
            // The APC at z -11 and the bulldozer at z 11 sit past either end of the spot line.
            apc.transform.position = new Vector3(3, 0, -11);
            apc.GetComponent<BoxCollider>().size = new Vector3(2, 2, 3);
            var apcScript = apc.AddComponent<APC>();
            apcScript.gun = MChild(apc, "Turret").transform;
            apcScript.barrel = MChild(apcScript.gun.gameObject, "Barrel").transform;
            apcScript.soldier = MChild(apc, "Gunner", typeof(MeshRenderer));
            // The price text is made with MText and given SetupText, like the button labels.
            apcScript.priceText = MText(apc, "Price").gameObject;
            apcScript.priceText.AddComponent<SetupText>();
            var dozer = Make("Bulldozer", typeof(BoxCollider), typeof(Bulldozer));
            dozer.tag = "Bulldozer";
            dozer.transform.position = new Vector3(3, 0, 11);
            dozer.GetComponent<BoxCollider>().size = new Vector3(2, 2, 3);

            var scripts = Make("scripts");

            // ---- the team: the camera rig, facing -x ----
            var team = new GameObject("Team");
            // Kept inactive so TeamManager, MonsterScript and the rest wake only at the end, after
            // every field below is set.
            team.SetActive(false);
            team.transform.position = new Vector3(10, 0, 0);
            // Turned 270 degrees about y, so the rig faces -x. The camera is a child 11 units
            // above the rig, which stands at x 10.
            team.transform.eulerAngles = new Vector3(0, 270, 0);
            var camGo = MChild(team, "Camera", typeof(Camera));
            camGo.tag = "MainCamera";
            camGo.transform.localPosition = new Vector3(0, 11, 0);
            var uiCam = Make("UICamera", typeof(Camera));
            uiCam.SetActive(false);
            // Placed at x 1000, far from the map. MButton positions from this transform, so the
            // whole button grid sits out there.
            uiCam.transform.position = new Vector3(1000, 0, 0);
            uiCamera = uiCam.transform;
            // Depth 1 draws this camera after a camera of lower depth. The two masks split the
            // layers: the UI camera draws only MUI, the main camera everything else.
            uiCam.GetComponent<Camera>().depth = 1;
            uiCam.GetComponent<Camera>().cullingMask = LayerMask.GetMask("MUI");
            camGo.GetComponent<Camera>().cullingMask = ~LayerMask.GetMask("MUI");
            // Here MUI_Input goes on the UI camera, the one that sees the MUI-layer buttons.
            uiCam.AddComponent<MUI_Input>();
            team.AddComponent<AudioSource>();
            team.AddComponent<MonsterScript>();
            team.AddComponent<PinchZoom>();
            var tm = team.AddComponent<TeamManager>();
            tm.cam = camGo.GetComponent<Camera>();
            tm.camUI = uiCam.GetComponent<Camera>();
            tm.pCamera = camGo.transform;
            // The same array backs the recruit buttons, whose params run 1 to 32 for entries 0 to
            // 31.
            tm.setupSoldier = setupSoldier;
            tm.scripts = scripts;
            tm.airstrikeBomb = bomb;
            // Some sounds are one-clip arrays from Clips, others single clips.
            tm.sfxAvailable = Clips("available"); tm.sfxUpgrade = Clips("upgrade"); tm.sfxReady = Clips("ready");
            tm.sfxYes = Clips("yes"); tm.sfxGrenade = Clips("grenade"); tm.sfxManDown = Clips("mandown");
            tm.sfxReadySG = new AudioClip { name = "readySG" }; tm.sfxMedic = new AudioClip { name = "medic" };
            tm.sfxNoCash = new AudioClip { name = "nocash" }; tm.sfxAirstike = new AudioClip { name = "airstrike" };
            tm.spotSelect = Make("SpotSelect", typeof(MeshRenderer));
            tm.grenadeRangeMax = Make("GrenadeRangeMax", typeof(MeshRenderer));
            // The saved settings are loaded at the start; on a first run the team saves the defaults.
            var init = Make("Settings", typeof(MUI_Init)).GetComponent<MUI_Init>();
            init.objectToCall = team;
            init.functionToCall = "SaveSettings";

            // ---- the UI ----
            var ui = tm.UI = MChild(uiCam, "UI");
            // Everything under UI is parented to the UI camera, so it stays inactive until that
            // camera wakes.
            tm.UI_Text = MText(ui, "CashText");
            tm.UI_Text.gameObject.AddComponent<TextChangedLayout>();
            tm.UI_InfoText = MText(ui, "InfoText");
            // The pulse scale goes from 1 to 1.1 at time 0.5 and back to 1 at time 1.
            tm.UI_InfoText.gameObject.AddComponent<MUI_effect_Pulse>().scale = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.1f), new Keyframe(1, 1));
            tm.UI_InfoText_darken = MChild(ui, "InfoBackdrop", typeof(MeshRenderer));
            tm.grenadeTutorialText = MText(ui, "GrenadeTutorial", "tGrenadeTutorial").gameObject;
            tm.soldierText = MText(ui, "SoldierText");
            tm.soldierTextData = MText(ui, "SoldierTextData");

            tm.spawnMenu = MButton(ui, "Recruit", team, "OpenCloseSpawnMenuButtons");
            tm.spawnMenuButtons = MChild(ui, "RecruitPanel");
            tm.UI_TeamSizeText = MText(tm.spawnMenuButtons, "TeamSize");
            tm.emptyButton = MChild(tm.spawnMenuButtons, "EmptyButton", typeof(MeshRenderer));
            tm.sbutton = new GameObject[setupSoldier.Length];
            // Each recruit button sends SpawnMember with i + 1: Recruit1 carries 1 for
            // setupSoldier[0], and Recruit32 carries 32.
            for (int i = 0; i < setupSoldier.Length; i++) tm.sbutton[i] = MButton(tm.spawnMenuButtons, "Recruit" + (i + 1), team, "SpawnMember", i + 1);
            tm.activateAnyUnitButton = MButton(tm.spawnMenuButtons, "AnyUnit", team, "OnActivateAnyUnit");
            tm.activateAnyUnitButtonDisabledOff = MChild(tm.spawnMenuButtons, "AnyUnitOff", typeof(MeshRenderer));
            tm.activateAnyUnitButtonDisabled0 = MChild(tm.spawnMenuButtons, "AnyUnitNone", typeof(MeshRenderer));
            tm.activateAnyUnitText = MText(tm.spawnMenuButtons, "AnyUnitText");
            tm.activateAnyUnitText.gameObject.AddComponent<MUI_setup_TextArea>();
            tm.activateAnyUnitText.gameObject.AddComponent<TextChangedLayout>();
            tm.anyUnitCountText = MText(tm.spawnMenuButtons, "AnyUnitCount");

            tm.confirmWindow = MChild(ui, "ConfirmWindow", typeof(TextMesh), typeof(MeshRenderer));
            MButton(tm.confirmWindow, "Yes", team, "ButtonYes");
            MButton(tm.confirmWindow, "No", team, "ButtonNo");

            tm.soldierMenu = MChild(ui, "SoldierMenu");
            var menu = tm.soldierMenu.AddComponent<SoldierMenu>();
            // The order matters because menu.text is filled by the same index. Center has no
            // target and is tagged Trigger. The GrenadeOn params 1 to 5 follow the table's count
            // order: grenade, molotov, dynamite, acid, freeze.
            menu.button = new[]
            {
                MButton(tm.soldierMenu, "Center", null, null),
                MButton(tm.soldierMenu, "ThrowGrenade", team, "GrenadeOn", 1),
                MButton(tm.soldierMenu, "ThrowAcid", team, "GrenadeOn", 4),
                MButton(tm.soldierMenu, "Upgrade", team, "UpgradeMember"),
                MButton(tm.soldierMenu, "ThrowFreeze", team, "GrenadeOn", 5),
                MButton(tm.soldierMenu, "ThrowMolotov", team, "GrenadeOn", 2),
                MButton(tm.soldierMenu, "ThrowDynamite", team, "GrenadeOn", 3),
            };
            menu.button[0].tag = "Trigger";
            menu.text = new TextMesh[menu.button.Length];
            // Each label is found by the "Text" name that MButton gives it.
            for (int i = 0; i < menu.button.Length; i++) menu.text[i] = menu.button[i].transform.Find("Text").GetComponent<TextMesh>();
            tm.sellButton = MButton(tm.soldierMenu, "Sell", team, "SellMember");
            tm.healButton = MButton(tm.soldierMenu, "Heal", team, "HealMember");
            tm.healButtonText = tm.healButton.transform.Find("Text").gameObject;

            tm.ammoBoxButton = MButton(ui, "AmmoBox", team, "BuyAmmo");
            tm.upgradeSpotButton = MButton(ui, "UpgradeSpot", team, "SlotU1");
            tm.upgradeSpot2Button = MButton(ui, "UpgradeSpot2", team, "SlotU2");
            tm.upgradeSpot3Button = MButton(ui, "UpgradeSpot3", team, "SlotU3");
            tm.upgradeSpotProtectButton = MButton(ui, "ProtectSpot", team, "SlotP");
            tm.moveSpotButton = MButton(ui, "MoveSpot", team, "MoveSpot");
            tm.airstrikeButton = MButton(ui, "Airstrike", team, "StartAirstrike");
            tm.droneButton = MButton(ui, "Drone", team, "BuyDrone");
            MButton(ui, "Info", team, "SwitchInfo");
            MButton(ui, "Pause", team, "TimePause");
            MButton(ui, "Play", team, "TimePlay");
            // Faster and Slower share one method and are told apart by +1 and -1.
            MButton(ui, "Faster", team, "ChangeTimeScale", 1);
            MButton(ui, "Slower", team, "ChangeTimeScale", -1);
            tm.timeFrame = MChild(ui, "TimeFrame", typeof(MeshRenderer));
            // Seven empty markers, Time0 to Time6.
            tm.timeItems = new GameObject[7];
            for (int i = 0; i < 7; i++) tm.timeItems[i] = MChild(ui, "Time" + i);
            MText(ui, "TimeSpeeds").gameObject.AddComponent<SetupTimeText>();

            tm.sideMenu = MChild(ui, "SideMenu");
            tm.activateShieldLabel = MText(tm.sideMenu, "ShieldLabel", "tShield").gameObject;
            tm.activateShieldButton = MButton(tm.sideMenu, "Shield", team, "OnActivateShield");
            tm.activateShieldButtonDisabled = MChild(tm.sideMenu, "ShieldNone", typeof(MeshRenderer));
            tm.activatedShieldText = MText(tm.sideMenu, "ShieldOn", "tShieldActive").gameObject;
            tm.shieldCountText = MText(tm.sideMenu, "ShieldCount");
            MButton(tm.sideMenu, "SaveSettings", team, "SaveSettings");
            // The effects level (MUI_data index 1): a slider that spans its cell.
            var effects = MButton(tm.sideMenu, "EffectsLevel", null, null);
            // The scale equals the collider size MButton set, and the collider is then reset to a
            // unit cube. Its world extent stays 0.4 by 0.25 by 0.05, and the knob child is scaled
            // along with it.
            effects.transform.localScale = new Vector3(0.4f, 0.25f, 0.05f);
            effects.GetComponent<BoxCollider>().size = Vector3.one;
            var effectsSlider = effects.AddComponent<MUI_Slider>();
            effectsSlider.square = MChild(effects, "EffectsKnob", typeof(MeshRenderer)).transform;
            effectsSlider.val = 1;
            MButton(tm.sideMenu, "Privacy", team, "OnManageUnityPrivacy");
            tm.settingsWindows = new[] { MChild(ui, "SettingsWindow") };
            // Both windows start hidden under the UI.
            tm.settingsWindows[0].SetActive(false);
            tm.keyboardCustomizationWindow = MChild(ui, "KeyboardWindow");
            tm.keyboardCustomizationWindow.SetActive(false);

            // Everything wakes at once; the monsters and waves follow.
            foreach (var go in new[] { spots, box, apc, uiCam, team }) go.SetActive(true);
            // Called only after the wake. The WaveManager lookup on the next line runs after this
            // call, so it finds a WaveManager only if one is on scripts by then.
            BuildWavePieces();
            tm.waveManager = scripts.GetComponent<WaveManager>();
            // The pointer starts in the middle of the window, not in the stand-in's corner, where the
            // team's edge scrolling would run the map away at once.
            Driver.MouseMove(new Vector2(Screen.width / 2, Screen.height / 2));
        }
    }
}
