/// <summary>
/// A lobbed projectile that flies to a ground point and explodes there. SetTarget or SetTargetGO
/// must be called to start flight. Update then moves it horizontally at constant speed while a sine
/// curve lifts it into an arc. When the flight time runs out or it drops below y = 0, Bum spawns
/// effects, applies area damage through the MonsterScript given by SetMonsterScript, sends Hit to
/// any target object, and destroys itself.
/// </summary>
[System.Serializable]
public class grenade : UnityEngine.MonoBehaviour
{
    public float damage;
    public float damageRange;
    public float speed;
    public UnityEngine.GameObject explPrefab;
    public UnityEngine.GameObject sfxPrefab;
    public int upgradeable;
    public float explOffset;
    public bool setFire;
    private bool fly;
    private UnityEngine.Vector3 endPos;
    private UnityEngine.Vector3 startPos;
    private UnityEngine.Vector3 velocity;
    private float time;
    private float flyTime;
    private float height;
    private MonsterScript monsterScript;
    private UnityEngine.GameObject targetGO;
    
    public grenade ()
    {
        damage = 100f;
        damageRange = 10f;
        speed = 7f;
        endPos = UnityEngine.Vector3.zero;
        startPos = UnityEngine.Vector3.zero;
        velocity = UnityEngine.Vector3.zero;
    }
    
    public void Start ()
    {
        // Upgrade keys are checked in ascending order, so the last key present wins. For example,
        // owning Upgrade33 and Upgrade36 gives 700.
        if (upgradeable == 1) {
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade33")) {
                damage = 300;
            }
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade34")) {
                damage = 400;
            }
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade36")) {
                damage = 700;
            }
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade37")) {
                damage = 1200;
            }
        }
        if (upgradeable == 2) {
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade121")) {
                damage = 500;
            }
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade122")) {
                damage = 800;
            }
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade123")) {
                damage = 1300;
            }
            if (UnityEngine.PlayerPrefs.HasKey("Upgrade124")) {
                damage = 2000;
            }
        }
    }
    
    public void SetTarget (UnityEngine.Vector3 target)
    {
        endPos = target;
        startPos = transform.position;
        fly = true;
        // Example: a distance of 42 with speed 7 gives an arc peak of 7 above the start height and
        // a flight time of 6 seconds.
        float distance = UnityEngine.Vector3.Distance(startPos, endPos);
        height = distance / 6;
        flyTime = distance / speed;
        time = 0;
        velocity = UnityEngine.Vector3.Normalize(endPos - startPos) * speed;
        // Only horizontal motion is kept here, because Update adds the vertical arc separately.
        velocity.y = 0;
    }
    
    public void SetTargetGO (UnityEngine.GameObject go)
    {
        targetGO = go;
        SetTarget(go.transform.position);
    }
    
    public void SetMonsterScript (MonsterScript imonsterScript)
    {
        monsterScript = imonsterScript;
    }
    
    public void Bum ()
    {
        UnityEngine.Vector3 explPos = transform.position;
        // The explosion visual sits just above ground level, whatever height the grenade is at.
        explPos.y = 0.2f + explOffset;
        if (explPrefab) {
            UnityEngine.Object.Instantiate(explPrefab, explPos, UnityEngine.Quaternion.identity);
        }
        if (sfxPrefab) {
            UnityEngine.GameObject expl = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(sfxPrefab, transform.position, UnityEngine.Quaternion.identity);
            // The sound object is removed after 4 seconds.
            UnityEngine.Object.Destroy(expl, 4f);
        }
        UnityEngine.Vector3 hitPos = transform.position;
        hitPos.y = 0;
        if (monsterScript) {
            if (setFire) {
                monsterScript.SetFireMonster(hitPos, damageRange, damage);
            } else {
                // The vector's x and z carry the hit point, and w carries the damage negated.
                monsterScript.HitMonster(hitPos, damageRange, new UnityEngine.Vector4(hitPos.x, 0, hitPos.z, -damage));
            }
        }
        if (targetGO != null) {
            targetGO.SendMessage("Hit", new UnityEngine.Vector4(0, 0, 0, damage));
        }
        UnityEngine.Object.Destroy(gameObject);
    }
    
    public void Update ()
    {
        if (fly) {
            time += UnityEngine.Time.deltaTime;
            // Once elapsed time passes flyTime, the grenade explodes instead of moving further.
            if (time > flyTime) {
                Bum();
                return;
            }
            transform.position = startPos + velocity * time;
            UnityEngine.Vector3 v3pos = transform.position;
            // The sine rises from 0 to its peak at half of flyTime and falls back near 0 at the
            // end, scaled by height.
            v3pos.y = startPos.y + UnityEngine.Mathf.Sin(3.14f * time / flyTime) * height;
            transform.position = v3pos;
            if (transform.position.y < 0) {
                Bum();
            }
        }
    }
}
