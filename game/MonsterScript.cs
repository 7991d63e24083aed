/*
 * Keeps scene-wide lists of enemies, birds and dogs and answers spatial queries and area effects
 * over them. Spawners ask the CanAdd methods and register objects with the Add methods. The Remove
 * methods take an object out by moving the last entry into its slot. Query methods scan a list
 * using squared distances and return either the first match or the nearest one. Effect methods
 * send Unity messages to every object in range and recheck a slot if the handler shrank the list.
 * Start publishes the component through the static instance and reads upgrade keys that tune the
 * tesla chain.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterScript : MonoBehaviour
{
    /// <summary>
    /// Every loop reads entries back with as GameObject, so an entry that is not a GameObject
    /// becomes null and the truth check in the loop skips it, as it does destroyed objects.
    /// </summary>
    public UnityScript.Lang.Array enemy;
    public UnityScript.Lang.Array bird;
    public UnityScript.Lang.Array dog;
    /// <summary>
    /// Limit used by CanAddDog, set in Start from the mission; a value of 0 makes CanAddDog always
    /// false.
    /// </summary>
    private int dogMax;
    [NonSerialized]
    public static MonsterScript instance;
    /// <summary>
    /// Number of extra jumps after the first target in ElectroChain; StartTesla replaces the
    /// constructor value.
    /// </summary>
    private int teslaHits;
    /// <summary>
    /// Added to every ElectroChain search range; it stays 0 unless an upgrade key is present.
    /// </summary>
    private float teslaRangePlus;

    public MonsterScript()
    {

        this.enemy = new UnityScript.Lang.Array(new object[] {typeof(GameObject)});
        this.bird = new UnityScript.Lang.Array(new object[] {typeof(GameObject)});
        this.dog = new UnityScript.Lang.Array(new object[] {typeof(GameObject)});
		this.teslaHits = 3;
    }

    /// <summary>
    /// Reads the tesla upgrades before taking the dog limit for the mission.
    /// </summary>
    public virtual void Start()
    {
        MonsterScript.instance = this;
        this.StartTesla();
        this.dogMax = MissionManager.GetZombieDogsNum();
        // A mission dog count of 1 is raised to 2; 0 and counts above 1 are kept as given.
        if (this.dogMax == 1)
        {
            this.dogMax = 2;
        }
    }

    /// <summary>
    /// Caps regular enemies at 35: with 34 registered this returns true, with 35 it returns false.
    /// </summary>
    public virtual bool CanAddMonster()
    {
        return (this.enemy.length < 35);
    }

    /// <summary>
    /// Birds are capped at 3.
    /// </summary>
    public virtual bool CanAddBird()
    {
        return (this.bird.length < 3);
    }

    public virtual bool CanAddDog()
    {
        return (this.dog.length < this.dogMax);
    }

    /// <summary>
    /// No cap or duplicate check here; the 35 limit holds only if CanAddMonster is asked first.
    /// </summary>
    public virtual void AddMonster(GameObject m)
    {
        this.enemy.push(m);
    }

    public virtual void AddBird(GameObject m)
    {
        this.bird.push(m);
    }

    public virtual void AddDog(GameObject m)
    {
        this.dog.push(m);
    }

    /// <summary>
    /// Counts every registered enemy, inactive ones included; birds and dogs are not counted.
    /// </summary>
    public virtual int AliveZombieNum()
    {
        return this.enemy.length;
    }

    /// <summary>
    /// Removes only the first matching entry in constant time by copying the last entry into its
    /// slot and popping, so list order is not kept. An object not in the list leaves it unchanged.
    /// Example: removing A from [A,B,C] gives [C,B].
    /// </summary>
    public virtual void Remove(GameObject go)
    {
        int i, count = this.enemy.length;
        for (i = 0; i < count; i++)
        {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.enemy[i], go))
            {
                this.enemy[i] = this.enemy[count-1];
                this.enemy.pop();
                break;
            }
        }
    }

    /// <summary>
    /// Same swap-and-pop removal as Remove, applied to the bird list.
    /// </summary>
    public virtual void RemoveBird(GameObject go)
    {
        int i, count = this.bird.length;
        for (i = 0; i < count; i++)
        {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.bird[i], go))
            {
                this.bird[i] = this.bird[count-1];
                this.bird.pop();
                break;
            }
        }
    }

     /// <summary>
     /// Same swap-and-pop removal as Remove, applied to the dog list.
     /// </summary>
     public virtual void RemoveDog(GameObject go)
    {
        int i, count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(this.dog[i], go))
            {
                this.dog[i] = this.dog[count-1];
                this.dog.pop();
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first active enemy in list order, not the nearest, that is closer than range and
    /// inside the cone set by mDot. Range is squared once so that it compares with SqrMagnitude.
    /// Example: with a unit-length dir, mDot 0.5 admits directions within 60 degrees of dir.
    /// </summary>
    public virtual GameObject GetMonsterInCone(Vector3 pos, Vector3 dir, float mDot, float range)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                Vector3 p = (go.transform.position - pos);
                float dist = Vector3.SqrMagnitude(p);
                if ((dist < range) && (Vector3.Dot(Vector3.Normalize(p), dir) > mDot)) 
                    return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first active enemy that is ahead of pos (positive dot with dir), closer than
    /// range and inside a sideways band around the line along dir. When crawlers is false it also
    /// skips objects named "c".
    /// </summary>
    public virtual GameObject GetMonsterInFrontDist(Vector3 pos, Vector3 dir, float range, bool crawlers)
    {
        int i, count = this.enemy.length;
        range *= range;
        // l is dir turned a quarter turn in the XZ plane (x and z swapped, new z negated, y kept)
        // and scaled by 0.8; it is the sideways axis of the band.
        Vector3 l = dir;
        l.x = dir.z;
        l.z = -dir.x;
        l *= 0.8f;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy && (crawlers || go.name != "c"))
            {
                Vector3 p = (go.transform.position - pos);
                float dist = Vector3.SqrMagnitude(p);
                if ((dist < range) && (Vector3.Dot(p, dir) > 0))
                {
                    // The two tests together require -|l|² < p·l < |l|². For a horizontal unit
                    // dir, |l|² is 0.64 and p·l is 0.8 times the sideways offset, so the offset
                    // must stay within ±0.8. An enemy 0.5 to the side passes; one 1.0 to the side
                    // fails.
                    p -= l;
                    if (Vector3.Dot(p, l) < 0)
                    {
                        // Adding 2l turns p - l into p + l for the test on the opposite side.
                        p += 2 * l;
                        if (Vector3.Dot(p, -l) < 0)
                          return go;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Each later key overrides the earlier ones, so the highest owned upgrade wins. With none,
    /// chains get 2 extra hits and the range bonus keeps its current value.
    /// </summary>
    public virtual void StartTesla()
    {
		this.teslaHits = 2;
        if (SaveWrapper.HasKey("Upgrade152"))
		{
			this.teslaHits = 3;
            this.teslaRangePlus = 0.5f;
        }
		if (SaveWrapper.HasKey("Upgrade153"))
		{
			this.teslaHits = 4;
            this.teslaRangePlus = 1.0f;
        }
		if (SaveWrapper.HasKey("Upgrade154"))
		{
			this.teslaHits = 5;
            this.teslaRangePlus = 2.0f;
        }
    }

    /// <summary>
    /// Draws a bolt from startPos to the first enemy and hits it. It then jumps to up to teslaHits
    /// more enemies, found within range plus the bonus around that first enemy and excluding it.
    /// All targets are gathered around the first enemy, but each bolt starts from the previous
    /// target, raised ht units above its position.
    /// </summary>
    public virtual void ElectroChain(Vector3 startPos, GameObject enemy, float range, GameObject prefab, float damage)
    {
        float ht = 2f;

        // The bonus widens only the search for the extra targets; the first enemy is given by the
        // caller.
        range += this.teslaRangePlus;
        this.CreateElectro(startPos, enemy.transform.position + Vector3.up * ht, prefab);
        // The hit vector packs the origin's x and z, a zero y and the damage in w; the first hit
        // uses the caller's startPos.
        enemy.SendMessage("GetUpHit", new Vector4(startPos.x, 0, startPos.z, damage));
        // Called before startPos moves, so the search is centred on the first enemy. The array has
        // exactly teslaHits slots, which the loop below indexes.
        GameObject[] gos = this.Get_n_Monsters(enemy.transform.position, range, this.teslaHits, enemy);
        startPos = enemy.transform.position + Vector3.up * ht;
        for (int i = 0; i < this.teslaHits; i++)
        {
            // Get_n_Monsters leaves unfilled slots null, so fewer nearby enemies end the chain
            // early.
            if (!gos[i])
                return;
            enemy = gos[i];
            this.CreateElectro(startPos, enemy.transform.position + Vector3.up * ht, prefab);
            enemy.SendMessage("GetUpHit", new Vector4(startPos.x, 0, startPos.z, damage));
            startPos = enemy.transform.position + Vector3.up * ht;
        }
    }

	/// <summary>
	/// Spawns a short-lived bolt at the midpoint of the two points. It stretches the local Y scale
	/// to the segment length plus 0.4 and widens X by 5% of that value. It then aims the bolt and
	/// destroys it after 0.4 seconds. Example: a 5-unit segment gives a Y scale of 5.4 and adds
	/// 0.27 to X.
	/// </summary>
	public virtual void CreateElectro (Vector3 startPos, Vector3 endPos, GameObject prefab)
	{
		GameObject electro;
		electro = UnityEngine.Object.Instantiate(prefab, (startPos+endPos)/2, Quaternion.identity) as GameObject;
		// Activated explicitly, so an inactive prefab still gives a visible bolt.
		electro.SetActive(true);
		float h = (startPos-endPos).magnitude+0.4f;
		Vector3 scale = electro.transform.localScale;
		scale.y = h;
		electro.transform.localScale = scale;
		scale = electro.transform.localScale;
		scale.x += h * 0.05f;
		electro.transform.localScale = scale;
		// LookAt points the local forward axis at startPos. Adding 90 degrees of pitch afterwards
		// turns the stretched Y axis onto that direction, so the bolt spans both points.
		electro.transform.LookAt(startPos);
		Vector3 angles = electro.transform.localEulerAngles;
		angles.x = angles.x + 90;
		electro.transform.localEulerAngles = angles;
		UnityEngine.Object.Destroy(electro, 0.4f);
    }

    /// <summary>
    /// Collects up to num active enemies, other than except, that lie within range of pos. They are
    /// taken in list order rather than by distance, and the method returns as soon as num are
    /// found. Unfilled slots stay null, and ElectroChain reads null as the end marker. Example: num
    /// 3 with one match gives [match, null, null].
    /// </summary>
    public virtual GameObject[] Get_n_Monsters(Vector3 pos, float range, int num, GameObject except)
    {
        int i, cnt=0, ct = this.enemy.length;
        GameObject[] gos = new GameObject[num];
        range *= range;
        for (i = 0; i < ct; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            // Comparing with except keeps the chain's first enemy from being picked again.
            if (go != except && go && go.activeInHierarchy)
            {
                Vector3 p = (go.transform.position - pos);
                float dist = Vector3.SqrMagnitude(p);
                if (dist < range)
                {
                    gos[cnt] = go;
                    cnt++;
                    if (cnt == num)
                        return gos;
                }
            }
        }
        for (i = cnt; i < num; i++)
            gos[i] = null;
        return gos;
    }

    /// <summary>
    /// Uses the same band test as GetMonsterInFrontDist, but sends Hit to every match instead of
    /// returning one, and always skips objects named "c". The Vector4 packs pos x and z with the
    /// damage in w. Always returns null.
    /// </summary>
    public virtual System.Object HitMonsterInFrontDist(Vector3 pos, Vector3 dir, float range, float damage)
    {
        int i, count = this.enemy.length;
        range *= range;
        Vector3 l = dir;
        l.x = dir.z;
        l.z = -dir.x;
        l *= 0.8f;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy && go.name != "c")
            {
                Vector3 p = (go.transform.position - pos);
                float dist = Vector3.SqrMagnitude(p);
                if ((dist < range) && (Vector3.Dot(p, dir) > 0))
                {
                    p -= l;
                    if (Vector3.Dot(p, l) < 0)
                    {
                        p += 2 * l;
                        if (Vector3.Dot(p, -l) < 0)
                        {
                            go.SendMessage("Hit", new Vector4(pos.x, 0, pos.z, damage));
                            // If the handler shrank the list, slot i may now hold the former last
                            // entry, because Remove swaps it in. Count is refreshed and i stepped
                            // back so that slot is checked again.
                            if (this.enemy.length != count)
                            {
                                count = this.enemy.length;
                                i--;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Sends SetFire with the damage to every enemy in the band ahead, including objects named "c",
    /// with the same recheck when the list shrinks. Always returns null.
    /// </summary>
    public virtual System.Object SetFireMonsterInFrontDist(Vector3 pos, Vector3 dir, float range, float damage)
    {
        int i, count = this.enemy.length;
        range *= range;
        Vector3 l = dir;
        l.x = dir.z;
        l.z = -dir.x;
        l *= 0.8f;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                Vector3 p = (go.transform.position - pos);
                float dist = Vector3.SqrMagnitude(p);
                if ((dist < range) && (Vector3.Dot(p, dir) > 0))
                {
                    p -= l;
                    if (Vector3.Dot(p, l) < 0)
                    {
                        p += 2 * l;
                        if (Vector3.Dot(p, -l) < 0)
                        {
                            go.SendMessage("SetFire", damage);
                            if (this.enemy.length != count)
                            {
                                count = this.enemy.length;
                                i--;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Prefers any bird in range, taking the first one found rather than the nearest. Only when no
    /// bird qualifies does it fall back to GetNearestMonster with the same range.
    /// </summary>
    public virtual GameObject GetNearestBirdOrMonster(Vector3 pos, float range)
    {
        float mindist = range * range;
        
        int i, count = this.bird.length;
        for (i = 0; i < count; i++)
        {
            GameObject g = this.bird[i] as GameObject;
            if (g && g.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < mindist)
                    return g;
            }
        }
        return this.GetNearestMonster(pos, range);
    }

    
    /// <summary>
    /// Returns the first active enemy named "b" within range. If there is none, it falls back to
    /// the nearest target of any kind from GetNearestMonster.
    /// </summary>
    public virtual GameObject GetNearestBoss(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        float mindist = range * range;
        for (i = 0; i < count; i++)
        {
            GameObject g = this.enemy[i] as GameObject;
            if (g && g.activeInHierarchy && g.name == "b")
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < mindist)
                    return g;
            }
        }
        return this.GetNearestMonster(pos, range);
    }

    /// <summary>
    /// Finds the nearest target across enemies, birds and dogs, using GetNearestMonsterTower for
    /// the enemy pass. That squared distance becomes the bar a bird or dog must beat. Example: an
    /// enemy at 4 units sets the bar to 16; a bird at 3 units (9) replaces it; a dog at 3.5 units
    /// (12.25) then does not beat 9. Returns null if nothing is in range.
    /// </summary>
    public virtual GameObject GetNearestMonster(Vector3 pos, float range)
    {
        GameObject mgo = this.GetNearestMonsterTower(pos, range);
        // From here range holds a squared distance: to the enemy found, or of the caller's limit.
        if (mgo) range = Vector3.SqrMagnitude(pos - mgo.transform.position);
        else range *= range;

        int i, count;
        count = this.bird.length;
        for (i = 0; i < count; i++)
        {
            GameObject g = this.bird[i] as GameObject;
            if (g && g.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < range)
                {
                    range = dist;
                    mgo = g;
                }
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject g = this.dog[i] as GameObject;
            if (g && g.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < range)
                {
                    range = dist;
                    mgo = g;
                }
            }
        }
        return mgo;
    }
    /// <summary>
    /// Works like GetNearestMonster but ignores birds: it takes the nearest enemy and replaces it
    /// only with a closer dog. With no dogs registered, the enemy result is returned before range
    /// is squared.
    /// </summary>
    public virtual GameObject GetNearestMonsterGround(Vector3 pos, float range)
    {
        GameObject mgo = this.GetNearestMonsterTower(pos, range);
        int i, count = this.dog.length;
        if (count < 1)
            return mgo;

        if (mgo) range = Vector3.SqrMagnitude(pos - mgo.transform.position);
        else range *= range;

        for (i = 0; i < count; i++)
        {
            GameObject g = this.dog[i] as GameObject;
            if (g && g.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < range)
                {
                    range = dist;
                    mgo = g;
                }
            }
        }
        return mgo;
    }

    /// <summary>
    /// Returns the nearest active enemy strictly within range, or null. Range shrinks to each
    /// better squared distance, so on ties the earlier entry is kept.
    /// </summary>
    public virtual GameObject GetNearestMonsterTower(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        GameObject mgo = null;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    range = dist;
                    mgo = go;
                }
            }
        }
        return mgo;
    }
    /// <summary>
    /// Returns the nearest active enemy or dog within range, skipping objects named "f". A dog must
    /// beat the best enemy distance, and on ties the earlier match is kept.
    /// </summary>
    public virtual GameObject GetNearestMonsterForFreezer(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        GameObject mgo = null;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy && go.name != "f")
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    range = dist;
                    mgo = go;
                }
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.dog[i] as GameObject;
            if (go && go.activeInHierarchy && go.name != "f")
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    range = dist;
                    mgo = go;
                }
            }
        }
        return mgo;
    }
    /// <summary>
    /// Returns the first active enemy within range that is not named "c", not the nearest one.
    /// </summary>
    public virtual GameObject GetMonsterSentryGun(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy && go.name != "c")
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                    return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first active enemy within range in list order; GetZombieInRange runs the same
    /// test.
    /// </summary>
    public virtual GameObject GetMonsterTower(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                    return go;
            }
        }
        return null;
    }

    public virtual GameObject GetZombieInRange(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                    return go;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends Hit, with the caller's damage vector unchanged, to every active enemy, dog and bird
    /// within range, in that order. It rechecks a slot whenever a handler shrinks the list being
    /// walked.
    /// </summary>
    public virtual void HitMonster(Vector3 pos, float range, Vector4 damage)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("Hit", damage);
                    if (this.enemy.length != count)
                    {
                        count = this.enemy.length;
                        i--;
                    }
                }
            }
        }

        // Range is already squared and is reused for the dog and bird passes.
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.dog[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("Hit", damage);
                    if (this.dog.length != count)
                    {
                        count = this.dog.length;
                        i--;
                    }
                }
            }
        }

        count = this.bird.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.bird[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("Hit", damage);
                    if (this.bird.length != count)
                    {
                        count = this.bird.length;
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends HitByBulldozer to enemies only, packing pos x and z with the damage in w.
    /// </summary>
    public virtual void HitMonsterByBulldozer(Vector3 pos, float range, float damage)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("HitByBulldozer", new Vector4(pos.x, 0, pos.z, damage));
                    if (this.enemy.length != count)
                    {
                        count = this.enemy.length;
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends Feed with feedTime to enemies and then dogs in range; birds are not fed.
    /// </summary>
    public virtual void FeedMonster(Vector3 pos, float range, float feedTime)
    {
        range *= range;
        int i, count = this.enemy.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("Feed", feedTime);
                    if (this.enemy.length != count)
                    {
                        count = this.enemy.length;
                        i--;
                    }
                }
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.dog[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("Feed", feedTime);
                    if (this.dog.length != count)
                    {
                        count = this.dog.length;
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends SetFire with the damage to enemies and then dogs in range; birds are skipped.
    /// </summary>
    public virtual void SetFireMonster(Vector3 pos, float range, float damage)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("SetFire", damage);
                    if (this.enemy.length != count)
                    {
                        count = this.enemy.length;
                        i--;
                    }
                }
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.dog[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("SetFire", damage);
                    if (this.dog.length != count)
                    {
                        count = this.dog.length;
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends HitFreeze with fTime to enemies and then dogs within range; birds are skipped.
    /// </summary>
    public virtual void FreezeMonster(Vector3 pos, float range, float fTime)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("HitFreeze", fTime);
                    if (this.enemy.length != count)
                    {
                        count = this.enemy.length;
                        i--;
                    }
                }
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.dog[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("HitFreeze", fTime);
                    if (this.dog.length != count)
                    {
                        count = this.dog.length;
                        i--;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Sends HitAcid with no argument to enemies and then dogs within range.
    /// </summary>
    public virtual void AcidMonster(Vector3 pos, float range)
    {
        int i, count = this.enemy.length;
        range *= range;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.enemy[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("HitAcid");
                    if (this.enemy.length != count)
                    {
                        count = this.enemy.length;
                        i--;
                    }
                }
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject go = this.dog[i] as GameObject;
            if (go && go.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(go.transform.position - pos);
                if (dist < range)
                {
                    go.SendMessage("HitAcid");
                    if (this.dog.length != count)
                    {
                        count = this.dog.length;
                        i--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first enemy, or failing that the first dog, whose distance lies strictly between
    /// hitRange and shootRange, so a target closer than hitRange is never chosen. Example:
    /// shootRange 10 and hitRange 2 accept distances above 2 and below 10.
    /// </summary>
    public virtual GameObject FindTargetForBazooka(Vector3 pos, float shootRange, float hitRange)
    {
        float maxRange = shootRange * shootRange;
        float minRange = hitRange * hitRange;
        
        int i, count = this.enemy.length;
        for (i = 0; i < count; i++)
        {
            GameObject g = this.enemy[i] as GameObject;
            if (g && g.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < maxRange && dist > minRange)
                    return g;
            }
        }
        count = this.dog.length;
        for (i = 0; i < count; i++)
        {
            GameObject g = this.dog[i] as GameObject;
            if (g && g.activeInHierarchy)
            {
                float dist = Vector3.SqrMagnitude(g.transform.position - pos);
                if (dist < maxRange && dist > minRange)
                    return g;
            }
        }
        return null;
    }
}
