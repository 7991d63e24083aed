/*
 * Runs one placed unit: it reads saved upgrade keys, builds its gun and stats from a SetupSoldier
 * record, then fights from its spot. Awake looks up the shared "Team" components and spawns a
 * SoldierInfo child. SetupSoldier must run next, because Update, Hit and the stat methods read
 * setupSoldier and gun. SetSpot and SetSoldierMenu/SetSoldierText must also run before the unit
 * moves or is selected. Update drives an integer state machine: idle units snap back to their spot
 * and start the Shoot coroutine on a chosen monster, and running units stop near their spot. Hit,
 * Die and the price/stat helpers share HP, level and the grenade counts.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[Serializable]
public class Soldier : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every Soldier. The first Awake sets it, and the shown code never
    /// clears it, so later soldiers keep the first computed height.
    /// </summary>
    [NonSerialized]
    private static bool platformHeigthFixed;

    /// <summary>
    /// Soldiers whose y is above this value count as raised: GetRange gives them more reach and
    /// GetMaxDamage gives them 1.5x damage. Awake sets it to 0.55 plus the y of the first
    /// Ground-tagged object, e.g. ground at y 2 gives 2.55.
    /// </summary>
    [NonSerialized]
    private static float platformHeigth = 0.55f;

    public AudioClip[] sfx;

    public AudioClip reloadSFX;

    public float accuracy;

    /// <summary>
    /// Current health. Heal, Upgrade and Regenerate cap it at maxHP * GetHPMul(). Hit clamps it at
    /// 0 and calls Die below 1.
    /// </summary>
    public float HP = 100f;

    public float speed = 3f;

    /// <summary>
    /// Per-kind stock, indexed 0 grenade, 1 molotov, 2 dynamite, 3 acid, 4 freeze, matching the
    /// Throw methods. SetupSoldier writes indices 0 to 4, so the array needs at least five slots.
    /// </summary>
    public int[] grenades;

    public GameObject grenadePrefab;

    public GameObject molotovPrefab;

    public GameObject dynamitePrefab;

    public GameObject grenadeAcidPrefab;

    public GameObject grenadeFreezePrefab;

    public GameObject grenadeRange;

    public GameObject selection;

    public GameObject spot;

    public GameObject inHand;

    private AudioSource audioSrc;

    /// <summary>
    /// Clip names used with the character's Animation component. They hold these defaults unless
    /// the type switch in SetupSoldier replaces them.
    /// </summary>
    private string animIdle = "MD-soldierIdle-Shotgun";

    private string animAim = "MD-soldierAim-Pistol";

    private string animFire = "MD-soldierFire-Pistol";

    private string animDie = "MD-soldierDie";

    private string animRun = "MD-soldierSprint";

    private string animReload = "MD-soldierReload";

    public float maxHP = 100f;

    /// <summary>
    /// Starting stock per kind, recorded in SetupSoldier. Restart refills each slot up to this
    /// value, and stock gained above it is kept.
    /// </summary>
    public int[] maxGrenades = new int[5];

    public SetupClass setup;

    public SetupSoldier setupSoldier;

    /// <summary>
    /// Picks the animation set in SetupSoldier. Types 17 and 18 also get a random facing and their
    /// own idle clip speed.
    /// </summary>
    public int type;

    private SoldierInfo info;

    private bool protect;

    /// <summary>
    /// Cap for Upgrade. Awake raises it to 2, 3 or 4 from saved keys.
    /// </summary>
    private int maxLevel = 1;

    /// <summary>
    /// Bought level. GetLevel adds the spot bonus and commander rank to it for damage, freeze time
    /// and the info display.
    /// </summary>
    public int level;

    /// <summary>
    /// Percent of max HP restored per Regenerate tick. Zero means the coroutine is never started.
    /// </summary>
    private float regenerate;

    private NavMeshAgent agent;

    private Gun gun;

    private TeamManager team;

    private MonsterScript monsterScript;

    /// <summary>
    /// Navigation destination. SetTarget lifts it one unit, Stop sets it one unit ahead at y 0, and
    /// Shoot overwrites it with the target's position while turning.
    /// </summary>
    private Vector3 target = new Vector3(5, 0, 5);

    /// <summary>
    /// Holds one of the STATE_ values below. Coroutines re-check it after each wait and quit when
    /// another action has changed it.
    /// </summary>
    private int state;

    /// <summary>
    /// Left at its default of 0. It marks idle, the only state in which Update looks for targets.
    /// </summary>
    private int STATE_IDLE;

    private int STATE_RELOAD = 2;

    private int STATE_RUN = 3;

    private int STATE_SHOOT = 5;

    private int STATE_DEAD = 6;

    /// <summary>
    /// Earliest Time.time at which an idle Update may search for a target. Shoot sets it from the
    /// gun delay, and a failed search retries after 0.5 s.
    /// </summary>
    private float time = 1;

    private Animation anim;

    private bool isAlive = true;

    private SoldierMenu soldierMenu;

    private TextMesh soldierText;

    private TextMesh soldierTextData;

    private int price = 100;

    /// <summary>
    /// Level bonus taken from the spot in SetSpot.
    /// </summary>
    private int addUpgrade;

    private string myName;

    /// <summary>
    /// Damage multiplier for the extra grenade fired in Shoot. Zero, the default without the saved
    /// keys, disables that path.
    /// </summary>
    private float M16grenadeMul;

    /// <summary>
    /// Radius for area freezing. It is filled in lazily by GetFreezeTime; 0 means the freeze hits
    /// only the target.
    /// </summary>
    private int freezeRange;

    /// <summary>
    /// Set while a sound is playing. Hit sounds are skipped during that time, so hurt clips do not
    /// overlap.
    /// </summary>
    private bool dontPlay;

    private GameObject pTarget;

    /// <summary>
    /// Earliest time the idle or decoy snap-back to the spot may run. Hit and reaching the spot
    /// push it 1.5 s ahead.
    /// </summary>
    private float resetPosTime;

    /// <summary>
    /// Shots fired since the last extra grenade, compared with setupSoldier.grenadeDelay. Awake
    /// seeds it with Random.Range(0, 9), i.e. 0 to 8.
    /// </summary>
    private int shootsCount;

    /// <summary>
    /// Cached by GetFreezeTime. A value below 1 means it has not been computed yet.
    /// </summary>
    private float maxFreezeTime;

    public virtual void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
        // Only the first soldier to wake searches for Ground; later soldiers reuse the stored
        // height.
        if (!platformHeigthFixed)
        {
            platformHeigthFixed = true;
            var grounds = GameObject.FindGameObjectsWithTag("Ground");
            // The last test is Unity's object truth check, which skips a destroyed entry.
            if (grounds != null && grounds.Length > 0 && grounds[0])
                platformHeigth = 0.55f + grounds[0].transform.position.y;
        }
        // Needs a GameObject named "Team" carrying TeamManager and MonsterScript; both are used by
        // Hit, Die, Update and Shoot.
        GameObject teamObject = GameObject.Find("Team");
        team = (TeamManager)teamObject.GetComponent(typeof(TeamManager));
        monsterScript = (MonsterScript)teamObject.GetComponent(typeof(MonsterScript));
        agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        agent.autoTraverseOffMeshLink = true;
        anim = setup.character.GetComponent<Animation>();
        grenadeRange.SetActive(false);
        selection.SetActive(false);
        // Later checks overwrite earlier ones, so the highest key present wins: 166 gives 4 even
        // if 164 is also saved.
        if (SaveWrapper.HasKey("Upgrade164"))
            M16grenadeMul = 2.5f;
        if (SaveWrapper.HasKey("Upgrade165"))
            M16grenadeMul = 3;
        if (SaveWrapper.HasKey("Upgrade166"))
            M16grenadeMul = 4;
        // Same overwrite order: the last key found sets maxLevel.
        if (SaveWrapper.HasKey("Upgrade31"))
            maxLevel = 2;
        if (SaveWrapper.HasKey("Upgrade32"))
            maxLevel = 3;
        if (SaveWrapper.HasKey("Upgrade35"))
            maxLevel = 4;
        // Checked from highest to lowest, so only the best regen level applies.
        if (SaveWrapper.HasKey("Upgrade133"))
            regenerate = 5f;
        else if (SaveWrapper.HasKey("Upgrade132"))
            regenerate = 3f;
        else if (SaveWrapper.HasKey("Upgrade131"))
            regenerate = 2f;
        else if (SaveWrapper.HasKey("Upgrade130"))
            regenerate = 1f;
        if (regenerate > 0)
            StartCoroutine(Regenerate());
        // The SoldierInfo object is parented to the soldier so it moves with it. UpdateInfo writes
        // to it, so it must exist before SetupSoldier runs.
        var go = (GameObject)Instantiate(Resources.Load("SoldierInfo"), transform.position, Quaternion.identity);
        go.transform.parent = transform;
        info = (SoldierInfo)go.GetComponent(typeof(SoldierInfo));
        shootsCount = UnityEngine.Random.Range(0, 9);
        resetPosTime = Time.time + 5;
    }

    public virtual System.Collections.IEnumerator Regenerate()
    {
        // setupSoldier is assigned in SetupSoldier, not Awake, so it is only read after this
        // one-second wait.
        yield return new WaitForSeconds(1);
        if (setupSoldier.decoy)
            yield break;
        // Local accumulator that hides the field of the same name. Each whole unit gathered
        // triggers one heal tick.
        float time = 0;
        while (true)
        {
            yield return null;
            // The coroutine ends for good once HP drops below 1; Heal and Restart do not restart
            // it.
            if (HP < 1)
                yield break;
            // Running fills the accumulator twice as fast as idling, and other states such as
            // shooting or reloading at a third. That gives a tick every 0.5 s, 1 s or 3 s.
            if (state == STATE_RUN)
                time += Time.deltaTime * 2;
            else if (state == STATE_IDLE)
                time += Time.deltaTime;
            else
                time += Time.deltaTime / 3;
            if (time > 1)
            {
                time -= 1;
                float mHP = maxHP * GetHPMul();
                if (HP < mHP)
                {
                    // Example: regenerate 2 at level 2 with maxHP 100 gives mHP 200, so each tick
                    // adds 2 * 200 * 0.01 = 4 HP, never less than 1.
                    float rval = regenerate * mHP * 0.01f;
                    if (rval < 1)
                        rval = 1;
                    HP += rval;
                    if (HP > mHP)
                        HP = mHP;
                    PrintStats();
                }
            }
        }
    }

    /// <summary>
    /// Ticks once per second. It recomputes the heal amount only in states other than run and idle;
    /// otherwise it reuses the previous amount, raised to at least 1.
    /// </summary>
    public virtual System.Collections.IEnumerator RegenerateOld()
    {
        float rval = 0;
        yield return new WaitForSeconds(1);
        if (setupSoldier.decoy)
            yield break;
        while (true)
        {
            yield return new WaitForSeconds(1);
            if (HP < 1)
                yield break;
            float mHP = maxHP * GetHPMul();
            if (HP < mHP)
            {
                float per = (1 - HP / mHP) * 3;
                if (per > 1)
                    per = 1;
                if (state == STATE_RUN)
                    per = 2;
                else if (state != STATE_IDLE)
                    rval = regenerate * mHP * 0.01f * per;
                if (rval < 1)
                    rval = 1;
                HP += rval;
                if (HP > mHP)
                    HP = mHP;
                PrintStats();
            }
        }
    }

    public virtual int GetSoldierType()
    {
        return type;
    }

    /// <summary>
    /// Melee guns and soldiers at or below platform height use the plain gun range. Raised shooters
    /// get 1 + 1.2x, e.g. range 10 becomes 13.
    /// </summary>
    public virtual float GetRange()
    {
        float rval;
        if (gun.melee || transform.position.y <= platformHeigth)
            rval = gun.range;
        else
            rval = 1 + gun.range * 1.2f;
        return rval;
    }

    public virtual void GrenadeRange(bool b)
    {
        // Decoys never show the grenade range marker.
        if (!IsDecoy())
            grenadeRange.SetActive(b);
    }

    /// <summary>
    /// Called after Awake, because it uses setup, info and anim. It fills in the identity, model,
    /// gun, HP, grenade stocks and animations, then starts reward-box polling.
    /// </summary>
    public virtual void SetupSoldier(int t, int ilevel, SetupSoldier setupSol)
    {
        type = t;
        setupSoldier = setupSol;
        if (setupSoldier.hero)
            setup.character.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        var ss = setupSoldier;
        if (ss.body)
            setup.Body.material = ss.body;
        if (ss.helmet)
            (setup.Helmet.GetComponent(typeof(MeshRenderer)) as MeshRenderer).material = ss.helmet;
        else
            setup.Helmet.SetActive(false);
        // Registers this unit with Commander. Sell and Die make the matching Remove call.
        Commander.Add(setupSoldier.commander);
        myName = Trl.Get(ss.myName);
        if (ss.shieldPrefab)
        {
            var shield = (GameObject)Instantiate(ss.shieldPrefab, Vector3.zero, Quaternion.identity);
            shield.transform.parent = setup.ShieldHandle;
            shield.transform.localPosition = Vector3.zero;
            shield.transform.localRotation = Quaternion.identity;
        }
        // The gun prefab is placed under the gun handle with zeroed local pose. gun stays null
        // until this line, and Update and Shoot check for that.
        var gunObj = (GameObject)Instantiate(ss.gun, Vector3.zero, Quaternion.identity);
        gunObj.transform.parent = setup.GunHandle;
        gunObj.transform.localPosition = Vector3.zero;
        gunObj.transform.localRotation = Quaternion.identity;
        gun = (Gun)gunObj.GetComponent(typeof(Gun));
        level = ilevel;
        maxHP = ss.GetHP();
        // Starts at full health for the given level, e.g. GetHP 100 at level 1 gives 150.
        HP = maxHP * GetHPMul();
        UpdateInfo();
        price = ss.price;
        grenades[0] = ss.grenades;
        // Only soldiers that start with grenades get the bonus, with key 16 taking precedence over
        // 15. The else binds to the inner if, as C# requires.
        if (grenades[0] > 0)
            if (SaveWrapper.HasKey("Upgrade16"))
                grenades[0] = grenades[0] + 2;
            else if (SaveWrapper.HasKey("Upgrade15"))
                grenades[0] = grenades[0] + 1;
        maxGrenades[0] = grenades[0];
        grenades[1] = ss.molotov;
        maxGrenades[1] = grenades[1];
        grenades[2] = ss.dynamite;
        // The two dynamite bonuses stack, e.g. base 1 with both keys gives 3.
        if (grenades[2] > 0)
        {
            if (SaveWrapper.HasKey("Upgrade120"))
                grenades[2] = grenades[2] + 1;
            if (SaveWrapper.HasKey("Upgrade25"))
                grenades[2] = grenades[2] + 1;
        }
        maxGrenades[2] = grenades[2];
        grenades[3] = ss.acidGrenades;
        maxGrenades[3] = grenades[3];
        grenades[4] = ss.freezeGrenades;
        maxGrenades[4] = grenades[4];
        speed = ss.speed;
        // Types with no case here keep the default shotgun and pistol clip names.
        switch (type)
        {
            case 0:
            case 24:
            case 25:
            case 26:
            case 27:
                animReload = "MD-soldierReload-Pistol";
                break;
            case 1:
                animIdle = "MD-soldierIdle-Kalach";
                animAim = "MD-soldierAim-Rifle";
                animFire = "MD-soldierFire-Rifle";
                break;
            case 2:
                animIdle = "MD-soldierIdle-Kalach";
                animAim = "MD-soldierAim-Rifle";
                animFire = "MD-soldierFire-M16";
                break;
            case 3:
                animIdle = "MD-soldierIdle-Shotgun";
                animAim = "MD-soldierAim-Pistol";
                animFire = "MD-soldierFire-Pistol";
                animReload = "MD-soldierReload-Pistol";
                break;
            case 4:
            case 29:
            case 31:
                animIdle = "MD-soldierIdle-Shotgun";
                animAim = "MD-soldierAim-Kalach";
                animFire = "MD-soldierFire-Shotgun";
                break;
            case 5:
            case 19:
                animIdle = "MD-soldierIdle-Kalach";
                animAim = "MD-soldierAim-Rifle";
                animFire = "MD-soldierFire-Rifle";
                break;
            case 6:
            case 14:
            case 21:
            case 30:
                animIdle = "MD-soldierIdle-Kalach";
                animAim = "MD-soldierAim-Kalach";
                animFire = "MD-soldierFire-Kalach";
                break;
            case 9:
                animIdle = "MD-soldierIdle-Kalach";
                animAim = "MD-soldierAim-Kalach";
                animFire = "MD-soldierFire-Kalach";
                break;
            case 10:
            case 28:
                animIdle = "MD-soldierAim-chainsaw";
                animAim = "MD-soldierAim-chainsaw";
                animFire = "MD-soldierFire-chainsaw";
                break;
            case 12:
                animIdle = "MD-soldierRPG_Aim";
                animAim = "MD-soldierRPG_Aim";
                animFire = "MD-soldierRPG_Aim";
                break;
            case 13:
            case 16:
                animIdle = "MD-butcher-Idle";
                animAim = "MD-butcher-Idle";
                animFire = "MD-butcher-Fire";
                break;
            case 17:
                animIdle = "MD-soldierDecoy";
                animAim = "MD-soldierDecoy";
                animFire = "MD-soldierDecoy";
                // Types 17 and 18 get a random yaw, so placed copies face different ways.
                var eul = transform.eulerAngles;
                eul.y = UnityEngine.Random.Range(0f, 360f);
                transform.eulerAngles = eul;
                break;
            case 18:
                animIdle = "MD-soldierTVCamera";
                animAim = "MD-soldierTVCamera";
                animFire = "MD-soldierTVCamera";
                var eul2 = transform.eulerAngles;
                eul2.y = UnityEngine.Random.Range(0f, 360f);
                transform.eulerAngles = eul2;
                break;
            case 20:
                animIdle = "MD-swat-Idle";
                animAim = "MD-swat-Idle";
                animFire = "MD-swat-Strike";
                break;
        }
        // Slows the idle clip: 0.8 for type 17, 0.1 for type 18, 0.2 for the rest.
        if (type == 17)
            anim[animIdle].speed = 0.8f;
        else if (type == 18)
            anim[animIdle].speed = 0.1f;
        else
            anim[animIdle].speed = 0.2f;
        anim.Play(animIdle);
        // Reward-box polling starts here rather than in Awake, once the soldier is configured.
        StartCoroutine(CheckRewardBox());
    }

    public virtual void SetSpot(GameObject s)
    {
        spot = s;
        // Requires a Spot component on the given object. Its upgrade becomes a level bonus, and a
        // positive protect halves damage taken in Hit.
        addUpgrade = ((Spot)spot.GetComponent(typeof(Spot))).upgrade;
        protect = ((Spot)spot.GetComponent(typeof(Spot))).protect > 0;
        PrintStats();
    }

    public virtual void SetSoldierText(TextMesh s)
    {
        soldierText = s;
    }

    public virtual void SetSoldierTextData(TextMesh s)
    {
        soldierTextData = s;
    }

    public virtual void SetSoldierMenu(GameObject go)
    {
        soldierMenu = (SoldierMenu)go.GetComponent(typeof(SoldierMenu));
    }

    /// <summary>
    /// Called when a reward box is picked up. Regular grenades always go up by 2, 3 or 5, while
    /// molotov and dynamite rise only with the matching saved keys. Stocks may exceed maxGrenades.
    /// </summary>
    public virtual void FoundBox()
    {
        if (IsDecoy())
            return;
        if (SaveWrapper.HasKey("Upgrade74"))
            grenades[0] = grenades[0] + 5;
        else if (SaveWrapper.HasKey("Upgrade73"))
            grenades[0] = grenades[0] + 3;
        else
            grenades[0] = grenades[0] + 2;
        // The menu shows this soldier's counts only while it is selected, so it is updated only
        // then.
        if (selection.activeSelf)
            soldierMenu.SetGrenade(grenades[0]);
        if (SaveWrapper.HasKey("Upgrade83"))
            grenades[1] = grenades[1] + 5;
        else if (SaveWrapper.HasKey("Upgrade82"))
            grenades[1] = grenades[1] + 3;
        if (selection.activeSelf && grenades[1] > 0)
            soldierMenu.SetMolotov(grenades[1]);
        if (SaveWrapper.HasKey("Upgrade27"))
            grenades[2] = grenades[2] + 4;
        else if (SaveWrapper.HasKey("Upgrade26"))
            grenades[2] = grenades[2] + 3;
        else if (SaveWrapper.HasKey("Upgrade168"))
            grenades[2] = grenades[2] + 2;
        else if (SaveWrapper.HasKey("Upgrade167"))
            grenades[2] = grenades[2] + 1;
        if (selection.activeSelf && grenades[2] > 0)
            soldierMenu.SetDynamite(grenades[2]);
    }

    /// <summary>
    /// Does nothing when the stock is empty. The projectile spawns one unit above the soldier and
    /// is configured through SendMessage calls. Select(true) then refreshes the menu counts and
    /// shows the selection.
    /// </summary>
    public virtual void ThrowGrenade(Vector3 gtarget)
    {
        if (grenades[0] < 1)
            return;
        grenades[0] = grenades[0] - 1;
        var grn = (GameObject)Instantiate(grenadePrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        grn.SendMessage("SetTarget", gtarget);
        grn.SendMessage("SetLevel", GetLevel());
        grn.SendMessage("SetMonsterScript", monsterScript);
        Select(true);
    }

    public virtual void ThrowMolotov(Vector3 gtarget)
    {
        if (grenades[1] < 1)
            return;
        grenades[1] = grenades[1] - 1;
        var mol = (GameObject)Instantiate(molotovPrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        mol.SendMessage("SetTarget", gtarget);
        mol.SendMessage("SetLevel", GetLevel());
        mol.SendMessage("SetMonsterScript", monsterScript);
        Select(true);
    }

    public virtual void ThrowDynamite(Vector3 gtarget)
    {
        if (grenades[2] < 1)
            return;
        grenades[2] = grenades[2] - 1;
        var dyn = (GameObject)Instantiate(dynamitePrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        dyn.SendMessage("SetTarget", gtarget);
        dyn.SendMessage("SetLevel", GetLevel());
        dyn.SendMessage("SetMonsterScript", monsterScript);
        Select(true);
    }

    public virtual void ThrowAcidGrenade(Vector3 gtarget)
    {
        if (grenades[3] < 1)
            return;
        grenades[3] = grenades[3] - 1;
        var grn = (GameObject)Instantiate(grenadeAcidPrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        grn.SendMessage("SetTarget", gtarget);
        grn.SendMessage("SetLevel", GetLevel());
        grn.SendMessage("SetMonsterScript", monsterScript);
        Select(true);
    }

    public virtual void ThrowFreezeGrenade(Vector3 gtarget)
    {
        if (grenades[4] < 1)
            return;
        grenades[4] = grenades[4] - 1;
        var grn = (GameObject)Instantiate(grenadeFreezePrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
        grn.SendMessage("SetTarget", gtarget);
        grn.SendMessage("SetLevel", GetLevel());
        grn.SendMessage("SetMonsterScript", monsterScript);
        Select(true);
    }

    /// <summary>
    /// damage.w is the amount; senders here fill x and z with the source position. Running or dead
    /// soldiers take no damage.
    /// </summary>
    public virtual void Hit(Vector4 damage)
    {
        if (!isAlive)
            return;
        if (state == STATE_RUN)
            return;
        // The scaling uses HP before this hit. Above 80% of max, damage doubles; below 30%, it
        // halves. Protect and an active team shield each halve it again. Example: 140/150 HP and
        // 10 damage gives 20, then 10 with protect, then 5 with the shield.
        float dmHp = maxHP * GetHPMul();
        float hpMul = HP / dmHp;
        if (hpMul > 0.8f)
            damage.w = damage.w * 2;
        else if (hpMul < 0.3f)
            damage.w = damage.w / 2;
        if (protect)
            damage.w = damage.w / 2;
        if (team.IsShieldActive())
            damage.w = damage.w / 2;
        // Throwers-immune soldiers ignore every negative-amount hit and half of the positive ones
        // at random.
        if (setupSoldier.immuneToThrowers)
            if (damage.w < 0 || UnityEngine.Random.Range(0, 100) < 50)
                return;
        // Negative amounts that get this far are applied as positive damage.
        if (damage.w < 0)
            damage.w = damage.w * -1;
        HP -= damage.w;
        // With the Commander medic active, a non-decoy falling below 25% of max is restored to
        // full if the team can pay GetHealPrice, and the price is deducted.
        if (!IsDecoy() && Commander.Medic())
            if (HP * 100 / dmHp < 25)
                if (team.cash >= GetHealPrice())
                {
                    HP = dmHp;
                    team.AddCash(-GetHealPrice());
                }
        if (HP < 0)
            HP = 0;
        PrintStats();
        if (HP < 1)
            Die();
        else
        {
            if (!IsDecoy())
                StartCoroutine(PlayAudio());
            // Delays the snap-back to the spot, so a soldier pushed by a hit is not teleported at
            // once.
            resetPosTime = Time.time + 1.5f;
        }
    }

    public virtual System.Collections.IEnumerator PlayAudio()
    {
        // Skips the clip while another sound is still marked as playing or sound is switched off.
        // The flag clears after 1.5 s.
        if (dontPlay)
            yield break;
        if (!MUI_data.Get((int)MUI_param.Sound))
            yield break;
        dontPlay = true;
        audioSrc.clip = sfx[UnityEngine.Random.Range(0, sfx.Length)];
        audioSrc.volume = MUI_data.GetFloat((int)MUI_param.MasterSoundLevel);
        audioSrc.Play();
        yield return new WaitForSeconds(1.5f);
        dontPlay = false;
    }

    /// <summary>
    /// Plays the reload clip at half volume and blocks hurt sounds for one second.
    /// </summary>
    public virtual System.Collections.IEnumerator PlayAudioReload()
    {
        if (!MUI_data.Get(1))
            yield break;
        dontPlay = true;
        audioSrc.clip = reloadSFX;
        audioSrc.volume = MUI_data.GetFloat(1) * 0.5f;
        audioSrc.Play();
        yield return new WaitForSeconds(1);
        dontPlay = false;
    }

    public virtual void Sell()
    {
        Commander.Remove(setupSoldier.commander);
    }

    public virtual void Die()
    {
        // The state is set to dead first so running coroutines that re-check state stop. The
        // object is destroyed 10 s later, while Sink lowers it from the 4 s mark.
        state = STATE_DEAD;
        isAlive = false;
        agent.enabled = false;
        Select(false);
        grenadeRange.SetActive(false);
        team.RemoveMember(gameObject);
        anim.CrossFade(animDie, 0.1f);
        Commander.Remove(setupSoldier.commander);
        Destroy(gameObject, 10);
        StartCoroutine(Sink());
    }

    /// <summary>
    /// Lowers the body by a third of a unit per second until the Destroy from Die removes it, about
    /// 2 units in all.
    /// </summary>
    public virtual System.Collections.IEnumerator Sink()
    {
        yield return new WaitForSeconds(4);
        while (true)
        {
            yield return null;
            var pos = transform.position;
            pos.y = transform.position.y - Time.deltaTime / 3;
            transform.position = pos;
        }
    }

    public virtual void SetTarget(Vector3 t)
    {
        if (!isAlive)
            return;
        // Decoys never move. The destination is lifted one unit before Move starts the run.
        if (setupSoldier.decoy)
            return;
        target = t;
        target.y = target.y + 1;
        Move();
    }

    public virtual void MoveBy(Vector3 t)
    {
        if (!isAlive)
            return;
        SetTarget(transform.position + t);
    }

    /// <summary>
    /// The level never goes past maxLevel, but the call still heals to the new full HP and
    /// refreshes the selection and info.
    /// </summary>
    public virtual void Upgrade()
    {
        if (level < maxLevel)
            level = level + 1;
        HP = maxHP * GetHPMul();
        Select(true);
        UpdateInfo();
    }

    /// <summary>
    /// Decoys sell for 0 and every unit sells for 20 on the last wave. Otherwise the refund is
    /// (price + price * m) / 2, with m taken from the level and lowered by the discount keys.
    /// </summary>
    public virtual int GetSellPrice()
    {
        int rval;
        if (IsDecoy())
            rval = 0;
        else if (MissionManager.LastWave())
            rval = 20;
        else
        {
            // Example: price 100 at level 2 gives m 3 and (300 + 100) / 2 = 200. With key 44, m
            // becomes 1.8, giving (180 + 100) / 2 = 140. Level 0 keeps m 0 and returns half the
            // price.
            float m = 0;
            switch (level)
            {
                case 1:
                    m = 1;
                    break;
                case 2:
                    m = 3;
                    break;
                case 3:
                    m = 6;
                    break;
                case 4:
                    m = 10;
                    break;
            }
            if (SaveWrapper.HasKey("Upgrade44"))
                m *= 0.6f;
            else if (SaveWrapper.HasKey("Upgrade43"))
                m *= 0.7f;
            else if (SaveWrapper.HasKey("Upgrade42"))
                m *= 0.8f;
            else if (SaveWrapper.HasKey("Upgrade41"))
                m *= 0.9f;
            m *= price;
            m += price;
            rval = (int)(m / 2);
        }
        return rval;
    }

    public virtual int GetHealPrice()
    {
        float mul = 0.5f;
        if (UpgradeManager.Has(47))
            mul = 0.2f;
        else if (UpgradeManager.Has(46))
            mul = 0.3f;
        else if (UpgradeManager.Has(45))
            mul = 0.4f;
        // Example: price 100 at level 2 with no upgrade gives 100 * 0.5 * 1.4 = 70. The result is
        // capped at 1000 before the Commander multiplier is applied.
        float healPrice = Mathf.Min(1000, price * mul * (1 + level * 0.2f));
        return (int)(healPrice * Commander.HealPriceMul());
    }

    /// <summary>
    /// Returns -1 for decoys or at maxLevel, which the menu receives through SetAccuracy. Otherwise
    /// it returns (1 + level) * price scaled by a percent, e.g. level 1, price 100 and 80% gives
    /// 160.
    /// </summary>
    public virtual int GetUpgradePrice()
    {
        int rval;
        if (IsDecoy())
            rval = -1;
        else if (level < maxLevel)
        {
            int basePrice = (1 + level) * price;
            int uMul = GetUpgradePriceMul();
            if (uMul != 100)
                rval = basePrice * uMul / 100;
            else
                rval = basePrice;
        }
        else
            rval = -1;
        return rval;
    }

    public virtual int GetUpgradePriceMul()
    {
        if (level >= maxLevel)
            return 100;
        // The checks run from the highest key down, so the best saved discount wins: 169 gives 50,
        // 44 gives 60, 43 gives 70, 42 gives 80, 41 gives 90, and no key gives 100.
        return !SaveWrapper.HasKey("Upgrade169") ? (!SaveWrapper.HasKey("Upgrade44") ? (!SaveWrapper.HasKey("Upgrade43") ? (!SaveWrapper.HasKey("Upgrade42") ? (!SaveWrapper.HasKey("Upgrade41") ? 100 : 90) : 80) : 70) : 60) : 50;
    }

    public virtual int GetUpgradeFullPrice()
    {
        int rval;
        if (IsDecoy())
            rval = -1;
        else if (level < maxLevel)
        {
            // Example: level 1 with price 100 gives (1 + 2) * 100 = 300. The discount percent is
            // not applied here.
            rval = (1 + level * 2) * price;
        }
        else
            rval = -1;
        return rval;
    }

    public virtual float GetRatioMul()
    {
        return GetRatioMul(level);
    }

    /// <summary>
    /// Scales the gun delay: each level removes 10%, e.g. level 2 gives 0.8, so shots come 20%
    /// faster.
    /// </summary>
    public static float GetRatioMul(int l)
    {
        return (1f - l * 0.1f);
    }

    public virtual float GetHPMul()
    {
        return GetHPMul(level);
    }

    /// <summary>
    /// Levels 0 to 6 map to 1, 1.5, 2, 3, 4, 5, 6. Any other value falls through to the initial 5.
    /// </summary>
    public static float GetHPMul(int l)
    {
        float mul = 5;
        switch (l)
        {
            case 0:
                mul = 1;
                break;
            case 1:
                mul = 1.5f;
                break;
            case 2:
                mul = 2;
                break;
            case 3:
                mul = 3;
                break;
            case 4:
                mul = 4;
                break;
            case 5:
                mul = 5;
                break;
            case 6:
                mul = 6;
                break;
        }
        return mul;
    }

    /// <summary>
    /// The effective level adds the spot bonus and commander rank, so it can exceed maxLevel.
    /// Damage, freeze time and the info display use it.
    /// </summary>
    public virtual int GetLevel()
    {
        return level + addUpgrade + Commander.AddRank();
    }

    public virtual float GetDamageMul()
    {
        return GetDamageMul(GetLevel());
    }

    /// <summary>
    /// Level 0 gives 1 and level 1 gives 1.5. Every other level uses the level itself, e.g. 3 gives
    /// 3.
    /// </summary>
    public static float GetDamageMul(int l)
    {
        float mul = l * 1f;
        switch (l)
        {
            case 0:
                mul = 1;
                break;
            case 1:
                mul = 1.5f;
                break;
        }
        return mul;
    }

    public virtual int GetMinDamage()
    {
        // Lower end of the damage range shown for inaccurate guns, e.g. accuracy 0.5, damage 20
        // and multiplier 2 gives 20.
        return (int)(gun.accuracy * gun.damage * GetDamageMul());
    }

    public virtual int GetMaxDamage()
    {
        float dmMul = GetDamageMul();
        if (gun.electro)
            dmMul *= Commander.ElectricMul();
        // Soldiers above platform height deal 1.5x. The result is truncated to an int, after the
        // electric multiplier for electro guns.
        if (transform.position.y <= platformHeigth)
            return (int)(gun.damage * dmMul);
        else
            return (int)(gun.damage * dmMul * 1.5f);
    }

    public virtual void UpdateInfo()
    {
        info.HP = (int)HP;
        info.maxHP = (int)(maxHP * GetHPMul());
        // Decoys show level 0 regardless of bonuses.
        if (IsDecoy())
            info.level = 0;
        else
            info.level = GetLevel();
        info.PrepareInfo();
    }

    public virtual bool IsCivil()
    {
        return setupSoldier.civil;
    }

    public virtual bool IsDecoy()
    {
        return setupSoldier.decoy;
    }

    /// <summary>
    /// Updates the floating info every time, but writes the menu text only while selected.
    /// soldierText holds labels and soldierTextData the matching values, kept aligned line by line
    /// with newlines.
    /// </summary>
    public virtual void PrintStats()
    {
        UpdateInfo();
        if (!selection.activeSelf)
            return;
        if (setupSoldier.decoy)
            PrintStatsDecoy();
        else if (setupSoldier.civil)
            PrintStatsCivil();
        else
        {
            soldierText.text = myName + "\n";
            soldierText.text = soldierText.text + Trl.Get("tHP") + "\n";
            soldierText.text = soldierText.text + Trl.Get("tDamage") + "\n";
            soldierText.text = soldierText.text + Trl.Get("tRatio") + "\n";
            soldierText.text = soldierText.text + Trl.Get("tRange");
            int stat = (int)HP;
            soldierTextData.text = "\n" + stat + "\n";
            stat = Mathf.Abs(GetMaxDamage());
            // GetFreezeTime is called before freezeRange is read because the first call is what
            // sets freezeRange.
            if (gun.freeze)
            {
                stat = (int)GetFreezeTime();
                if (freezeRange > 0)
                    soldierTextData.text = soldierTextData.text + freezeRange + "m " + stat + "s\n";
                else
                    soldierTextData.text = soldierTextData.text + stat + "s\n";
            }
            else if (gun.napalm)
                soldierTextData.text = soldierTextData.text + stat + "/s\n";
            else if (gun.accuracy > 0.99f)
                soldierTextData.text = soldierTextData.text + stat + "\n";
            else
            {
                int minDmg = Mathf.Abs(GetMinDamage());
                soldierTextData.text = soldierTextData.text + minDmg + " - " + stat + "\n";
            }
            // Shots per minute from the level-adjusted delay, e.g. delay 1 at level 2 gives 0.8 s
            // and 75/min.
            float dly = gun.delay * GetRatioMul();
            stat = (int)(60 / dly);
            soldierTextData.text = soldierTextData.text + stat + "/min\n";
            stat = (int)GetRange();
            soldierTextData.text = soldierTextData.text + stat + "m";
        }
    }

    public virtual void PrintStatsDecoy()
    {
        // Uses extra newlines so the HP value lines up with its label in the other text mesh.
        soldierText.text = myName + "\n\n";
        soldierText.text = soldierText.text + Trl.Get("tHP") + "\n";
        int h = (int)HP;
        soldierTextData.text = "\n\n" + h + "\n";
    }

    public virtual void PrintStatsCivil()
    {
        soldierText.text = myName + "\n";
        soldierText.text = soldierText.text + Trl.Get("tHP") + "\n\n";
        soldierText.text = soldierText.text + Trl.Get("tCantDie") + "\n";
        int h = (int)HP;
        soldierTextData.text = "\n" + h + "\n\n\n";
    }

    public virtual void Select(bool v)
    {
        // Stays hidden for dead soldiers even when asked to show. Menu refreshes still run
        // whenever v is true.
        selection.SetActive(v && isAlive);
        if (v)
        {
            // The selection ring is scaled to the firing range. Decoys and civilians use a fixed
            // 100.
            float a = GetRange();
            if (IsDecoy() || IsCivil())
                a = 100;
            selection.transform.localScale = new Vector3(a, a, a);
            soldierMenu.SetGrenade(grenades[0]);
            soldierMenu.SetMolotov(grenades[1]);
            soldierMenu.SetDynamite(grenades[2]);
            soldierMenu.SetAcidGrenade(grenades[3]);
            soldierMenu.SetFreezeGrenade(grenades[4]);
            soldierMenu.SetAccuracy(GetUpgradePrice());
            PrintStats();
        }
    }

    public virtual bool NeedHeal()
    {
        // Decoys never need healing; others need it below 80% of full HP.
        return !IsDecoy() ? HP < 0.8f * maxHP * GetHPMul() : false;
    }

    public virtual void Heal()
    {
        HP = maxHP * GetHPMul();
        UpdateInfo();
    }

    public virtual void Restart()
    {
        // Refills only slots below their starting stock; extra stock from reward boxes is kept.
        for (int i = 0; i < grenades.Length; i++)
            if (grenades[i] < maxGrenades[i])
                grenades[i] = maxGrenades[i];
        Heal();
        anim.CrossFade(animIdle, 0.2f);
        if (selection.activeSelf)
        {
            soldierMenu.SetGrenade(grenades[0]);
            soldierMenu.SetMolotov(grenades[1]);
            soldierMenu.SetDynamite(grenades[2]);
            soldierMenu.SetAcidGrenade(grenades[3]);
            soldierMenu.SetFreezeGrenade(grenades[4]);
            PrintStats();
        }
    }

    public virtual void Stop()
    {
        if (!isAlive)
            return;
        agent.isStopped = true;
        anim.CrossFade(animIdle, 0.2f);
        state = STATE_IDLE;
        // Faces the idle target one unit ahead, flattened to y 0.
        target = transform.position + transform.forward;
        target.y = 0;
    }

    public virtual void Move()
    {
        state = STATE_RUN;
        // The agent moves at double the configured speed. The run clip plays at speed / 2.8, so a
        // speed of 2.8 plays it at its normal rate.
        agent.speed = speed * 2;
        agent.SetDestination(target);
        agent.isStopped = false;
        anim.CrossFade(animRun, 0.3f);
        anim[animRun].speed = speed / 2.8f;
    }

    public virtual bool IsAlive()
    {
        return isAlive;
    }

    public virtual System.Collections.IEnumerator CheckRewardBox()
    {
        while (true)
        {
            if (!isAlive)
                yield break;
            // Polled once a second: a live reward box within 2 units (squared distance 4) is
            // collected and then FoundBox adds stock.
            if (RewardManager.alive)
                if (Vector3.SqrMagnitude(RewardManager.myPos - transform.position) < 4)
                {
                    RewardManager.Found();
                    FoundBox();
                }
            yield return new WaitForSeconds(1);
        }
    }

    public virtual void Update()
    {
        if (!isAlive)
            return;
        if (setupSoldier.decoy)
        {
            // Decoys drifting more than 0.2 units (squared 0.04) from their spot are put back, at
            // most every 1.5 s.
            if (resetPosTime < Time.time)
                if (spot)
                {
                    resetPosTime = Time.time + 1.5f;
                    var dis = transform.position - spot.transform.position;
                    if (Vector3.SqrMagnitude(dis) > 0.04f)
                        transform.position = spot.transform.position;
                }
        }
        else
        {
            // Keeps the selection ring's world yaw at 0 while the soldier turns.
            if (selection.activeSelf && state == STATE_RUN)
            {
                var eul = selection.transform.eulerAngles;
                eul.y = 0;
                selection.transform.eulerAngles = eul;
            }
            if (state == STATE_IDLE)
            {
                if (resetPosTime < Time.time)
                    if (spot)
                    {
                        resetPosTime = Time.time + 1.5f;
                        var dis = transform.position - spot.transform.position;
                        dis.y = 0;
                        // Horizontal drift over about 0.35 units (squared 0.125) snaps an idle
                        // soldier back onto its spot.
                        if (Vector3.SqrMagnitude(dis) > 0.125f)
                            transform.position = spot.transform.position;
                    }
                if (time < Time.time)
                    if (gun)
                    {
                        // Target search follows the first matching flag in this order: missile,
                        // boss-first gun, freezer, bird hunter, ground-only guns, any monster.
                        if (setupSoldier.missile)
                            pTarget = monsterScript.FindTargetForBazooka(transform.position, GetRange(), 8);
                        else if (gun.bossFirst)
                            pTarget = monsterScript.GetNearestBoss(transform.position, GetRange());
                        else if (gun.freeze)
                            pTarget = monsterScript.GetNearestMonsterForFreezer(transform.position, GetRange());
                        else if (setupSoldier.birdHunter)
                            pTarget = monsterScript.GetNearestBirdOrMonster(transform.position, GetRange());
                        else if (gun.melee || gun.electro || setupSoldier.missile)
                            pTarget = monsterScript.GetNearestMonsterGround(transform.position, GetRange());
                        else
                            pTarget = monsterScript.GetNearestMonster(transform.position, GetRange());
                        // Shoot sets the state to shoot on its first step, so later Updates do not
                        // start a second attack. With no target, the search is retried in 0.5 s.
                        if (pTarget != null)
                            StartCoroutine(Shoot(pTarget));
                        else
                            time = Time.time + 0.5f;
                    }
            }
            else if (state == STATE_RUN)
            {
                // Running soldiers stop once within 1 unit of the spot horizontally; spot must be
                // set before any move. The short delay lets the first target search happen 0.1 s
                // after arrival.
                var disd = transform.position - spot.transform.position;
                disd.y = 0;
                if (Vector3.SqrMagnitude(disd) < 1)
                {
                    Stop();
                    if (selection.activeSelf)
                        Select(true);
                    resetPosTime = Time.time + 1.5f;
                    time = Time.time + 0.1f;
                }
            }
        }
    }

    /// <summary>
    /// A 1.2 s timed sequence. Each wait is followed by a state check so a move or death cancels
    /// it. It ends in idle.
    /// </summary>
    public virtual System.Collections.IEnumerator Reload()
    {
        state = STATE_RELOAD;
        gun.Reload();
        anim.CrossFade(animReload, 0.15f);
        yield return new WaitForSeconds(0.4f);
        if (state != STATE_RELOAD)
            yield break;
        StartCoroutine(PlayAudioReload());
        yield return new WaitForSeconds(0.6f);
        if (state != STATE_RELOAD)
            yield break;
        anim.CrossFade(animAim, 0.2f);
        yield return new WaitForSeconds(0.2f);
        if (state != STATE_RELOAD)
            yield break;
        state = STATE_IDLE;
    }

    public virtual System.Collections.IEnumerator Shoot(GameObject pTarget)
    {
        if (!isAlive)
            yield break;
        if (!gun)
            yield break;
        if (pTarget == null)
            yield break;
        state = STATE_SHOOT;
        anim.CrossFade(animAim, 0.2f);
        float ratioMul;
        float rangeMul;
        if (gun.melee)
            ratioMul = 1;
        else
        {
            // Closer targets shorten the wait before the next search: squared distance over 49
            // makes ratioMul 1 from 7 units out. At 3.5 units, 12.25 / 49 = 0.25 gives 0.625.
            rangeMul = Vector3.SqrMagnitude(transform.position - pTarget.transform.position) / 49;
            ratioMul = Mathf.Min(0.5f + rangeMul * 0.5f, 1);
        }
        // Next search time is the gun delay times the level and distance multipliers, with ±10%
        // random jitter.
        time = Time.time + gun.delay * GetRatioMul() * ratioMul * UnityEngine.Random.Range(0.9f, 1.1f);
        float dot = 1;
        float dotF = -1;
        // Turns each frame until the target is in front (dotF ≥ 0) and within about 5° to the side
        // (|dot| ≤ 0.09). It aborts if the state changes.
        while (Mathf.Abs(dot) > 0.09f || dotF < 0)
        {
            yield return null;
            if (state != STATE_SHOOT)
                yield break;
            if (!pTarget)
            {
                state = STATE_IDLE;
                break;
            }
            target = pTarget.transform.position;
            var dis = target - transform.position;
            dis.y = 0;
            var dir = Vector3.Normalize(dis);
            dotF = Vector3.Dot(dir, transform.forward);
            float dt = Time.deltaTime;
            // The frame time is split into steps of at most 0.06 s, with dot re-read each step.
            // Example: dt 0.1 gives 2 steps of 0.05, each turning 600 * dot * 0.05 degrees.
            int iter = (int)(1 + dt / 0.06f);
            dt /= iter;
            for (int i = 0; i < iter; i++)
            {
                dot = Vector3.Dot(dir, transform.right);
                var eul = transform.localEulerAngles;
                eul.y = transform.localEulerAngles.y + dot * dt * 600;
                transform.localEulerAngles = eul;
            }
            if (selection.activeSelf)
            {
                var eul = selection.transform.eulerAngles;
                eul.y = 0;
                selection.transform.eulerAngles = eul;
            }
        }
        // Unity's null check is true for a destroyed target, and that case returns to idle.
        // Civilians turn toward targets but never fire.
        if (pTarget == null || IsCivil())
        {
            state = STATE_IDLE;
            yield break;
        }
        anim[animFire].time = 0;
        anim.Play(animFire);
        if (gun.shootDelay > 0)
            yield return new WaitForSeconds(gun.shootDelay);
        if (state != STATE_SHOOT)
            yield break;
        if (pTarget == null)
        {
            state = STATE_IDLE;
            yield break;
        }
        // Damage uses the first matching kind: electro chains to 4 monsters, piercing hits the
        // target and then the line ahead, freeze uses an area or single target, missile soldiers
        // launch a projectile, and the rest use bullet damage.
        if (gun.electro)
            monsterScript.ElectroChain(gun.fire.transform.position, pTarget, 4, gun.missileFake, GetMaxDamage());
        else if (gun.piercing)
        {
            int dm = GetMaxDamage();
            pTarget.SendMessage("Hit", new Vector4(transform.position.x, 0, transform.position.z, dm));
            monsterScript.HitMonsterInFrontDist(gun.fire.transform.position, gun.fire.transform.forward, gun.range, dm);
        }
        else if (gun.freeze)
        {
            if (freezeRange > 0)
                monsterScript.FreezeMonster(pTarget.transform.position, freezeRange, GetFreezeTime());
            else
                pTarget.SendMessage("HitFreeze", GetFreezeTime());
        }
        else if (setupSoldier.missile)
        {
            var miss = (GameObject)Instantiate(setupSoldier.missile, gun.missileFake.transform.position,
                gun.missileFake.transform.rotation);
            if (miss)
            {
                var missile = (Missile)miss.GetComponent(typeof(Missile));
                missile.SetData(pTarget.transform.position + Vector3.up, monsterScript, GetMaxDamage());
            }
        }
        else
        {
            int d;
            if (gun.accuracy > 0.99f)
                d = GetMaxDamage();
            else
            {
                float ran = GetRange();
                rangeMul = Vector3.SqrMagnitude(transform.position - pTarget.transform.position) / (ran * ran);
                // Damage falls off with distance for inaccurate guns. Example: accuracy 0.5 at
                // half range (rangeMul 0.25) gives 0.5 + 0.75 * 0.5 = 0.875 of max.
                d = (int)(GetMaxDamage() * (gun.accuracy + (1 - rangeMul) * (1 - gun.accuracy)));
            }
            // Guns with a hit range damage an area just in front of the target instead of only the
            // target.
            if (gun.hitRange > 0)
                monsterScript.HitMonster(pTarget.transform.position - gun.transform.forward, gun.hitRange,
                    new Vector4(transform.position.x, 0, transform.position.z, d));
            else
                pTarget.SendMessage("Hit", new Vector4(transform.position.x, 0, transform.position.z, d));
        }

        // Needs the saved multiplier, a grenade prefab, enough shots since the last grenade and a
        // target farther than 4 units. That shot then launches the grenade instead of starting
        // gun.Shoot, and the counter is reseeded with 0 to 4.
        if (M16grenadeMul > 0 && setupSoldier.grenadePrefab && shootsCount > setupSoldier.grenadeDelay && Vector3.SqrMagnitude(transform.position - pTarget.transform.position) > 16)
        {
            shootsCount = UnityEngine.Random.Range(0, 5);
            var miss = (GameObject) Instantiate(setupSoldier.grenadePrefab, gun.transform.position, gun.transform.rotation);
            if (miss)
            {
                var missile = (Missile)miss.GetComponent(typeof(Missile));
                missile.SetData(pTarget.transform.position + Vector3.up, monsterScript, GetMaxDamage() * M16grenadeMul);
            }
        }
        else
        {
            StartCoroutine(gun.Shoot());
            shootsCount++;
        }
        yield return new WaitForSeconds(0.2f);
        if (state != STATE_SHOOT)
            yield break;
        // After 0.2 s, an empty magazine gun (maxRounds > 0) reloads; otherwise the soldier goes
        // idle. After another second still idle, it blends back to the aim pose.
        if (gun.rounds < 1 && gun.maxRounds > 0)
        {
            StartCoroutine(Reload());
            yield break;
        }
        state = STATE_IDLE;
        yield return new WaitForSeconds(1);
        if (state != STATE_IDLE)
            yield break;
        anim.CrossFade(animAim, 0.5f);
    }

    public virtual void Main()
    {
    }

    public virtual NavMeshAgent GetAgent()
    {
        return agent;
    }

    public virtual float GetFreezeTime()
    {
        // Computed once from upgrades and cached. freezeRange is set at the same time, to 3, 2 or
        // 0.
        if (maxFreezeTime < 1)
        {
            if (UpgradeManager.Has(234))
                maxFreezeTime = 10;
            else if (UpgradeManager.Has(233))
                maxFreezeTime = 7;
            else
                maxFreezeTime = 4;
            if (UpgradeManager.Has(237))
                freezeRange = 3;
            else if (UpgradeManager.Has(236))
                freezeRange = 2;
            else
                freezeRange = 0;
        }
        // Level adds whole seconds, e.g. 4 + effective level 2 gives 6.
        return maxFreezeTime + GetLevel();
    }
}
