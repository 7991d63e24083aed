/*
 * Drives a placed turret: it turns its barrel, picks targets through MonsterScript and fires in
 * one of several modes. Update calls Init every frame until a "Team" object is found. After that
 * it turns the barrel while move is set, and when not busy it starts Shoot on a target or Delay
 * otherwise. Both coroutines set busy for their wait, so only one firing cycle runs at a time.
 * Awake reads saved upgrades once for piercing, turn speed and damage multiplier. The text and
 * menu setters need to run before SetSpot, Select, Upgrade or PrintStats, since those dereference
 * them.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class SentryGun : MonoBehaviour  
{
public String myName = "tSentryGun";
public int autoAimPrice = 1000;
public Transform barrel;
public Transform targ;
public Gun gun;
public GameObject spot;
public bool flamethrower;
public bool tesla;
public bool freezer;
public bool laser;
private GameObject range;
private TextMesh soldierText;
private TextMesh soldierTextData;
private SoldierMenu soldierMenu;


private TeamManager team;
private MonsterScript monsterScript;

/// <summary>
/// Horizontal unit direction the barrel turns toward while move is true.
/// </summary>
private Vector3 dir;
private bool move;
private bool busy;
private bool init;
private int addUpgrade;
/// <summary>
/// Last requested aim point, used by SetTarget's two-call confirmation.
/// </summary>
private Vector3 vtarget;
private bool piercing;
private int price = 300;
private bool autoAim;
private float rSpeed = 90;
private float damageMul = 1;

public int type = 1;
private int freezeRange;
private float maxFreezeTime;

public virtual void SetGunType(int t) { type = t; }
public virtual int GetGunType() { return type; }
public virtual void SetSpot(GameObject s)
{
spot = s;	
addUpgrade = spot.GetComponent<Spot>().upgrade;
PrintStats();
}
public virtual int GetUpgrade() { return autoAim?1:0; }

public virtual int GetUpgradePrice() {
// -1 means no auto-aim upgrade is offered: when already auto-aiming, for tesla or laser, or
// without the Upgrade38 key. Select passes this value to SetAccuracy.
return autoAim||tesla|| laser|| !SaveWrapper.HasKey("Upgrade38")?-1:autoAimPrice;
}
public virtual bool ShowRotateText() {return !(tesla || laser || autoAim);}

public virtual void Upgrade() {if (!autoAim) autoAim = true;
soldierMenu.SetAccuracy(-1);PrintStats();}

public virtual void SetPrice(int i) { price = i;}
public virtual void SetSoldierText(TextMesh s) {soldierText = s;}
public virtual void SetSoldierTextData(TextMesh s) {soldierTextData = s;}
public virtual void SetSoldierMenu(GameObject go) {soldierMenu = go.GetComponent<SoldierMenu>();}
public virtual void Awake() {
 // Range circle is made once as a hidden child and shown only by Select(true).
 range = (GameObject)Instantiate(Resources.Load("range_circle"), transform.position + Vector3.up,Quaternion.identity);
 range.transform.parent = transform;
 range.SetActive(false);
 if (SaveWrapper.HasKey("Upgrade85")) piercing = true;
 if (SaveWrapper.HasKey("Upgrade40")) rSpeed *=2;
 // Upgrade39 takes precedence over Upgrade86; GetDamage does not apply damageMul to tesla or
 // flamethrower.
 if (SaveWrapper.HasKey("Upgrade39")) damageMul = 2; else
 if (SaveWrapper.HasKey("Upgrade86")) damageMul = 1.5f;
 
 }
public virtual void Init() {
GameObject teamobject = GameObject.Find("Team");
if (teamobject){
 team = teamobject.GetComponent<TeamManager>();
 monsterScript = teamobject.GetComponent<MonsterScript>();
 init = true;
}}
public virtual void GrenadeRange(bool v) {}
public virtual void Select(bool v) {
range.SetActive(v);
if (v) {
float tscale = gun.range/transform.localScale.x;
range.transform.localScale = new Vector3(tscale,tscale,tscale);
soldierMenu.SetGrenade(0);soldierMenu.SetMolotov(0);soldierMenu.SetDynamite(0);soldierMenu.SetAcidGrenade(0);soldierMenu.SetFreezeGrenade(0);
soldierMenu.SetAccuracy(GetUpgradePrice());
PrintStats();
}
}

public virtual int GetSellPrice()
{
// Example: price 300 sells for 150, or 20 on the last wave.
return MissionManager.LastWave()?20:price/2;
}

public virtual void PrintStats() 
{
soldierText.text = Trl.Get(myName)+"\n";
if (autoAim) soldierText.text+=Trl.Get("tuAutoAiming")+"\n"; else soldierText.text += "\n";
soldierText.text+=Trl.Get("tDamage")+"\n";
soldierText.text+=Trl.Get("tRatio")+"\n";
soldierText.text+=Trl.Get("tRange");
int stat = (int)GetDamage();
// Freeze guns show seconds, prefixed by radius when area freezing; flamethrowers show damage per
// second.
if (gun.freeze) {stat = (int)GetFreezeTime(); if (freezeRange > 0) soldierTextData.text = freezeRange+"m "+stat+"s\n";
 else soldierTextData.text = stat+"s\n";
 } else
if (flamethrower) soldierTextData.text = "\n"+stat+" /s\n"; else soldierTextData.text = "\n"+stat+"\n";
// Example: delay 0.5 s shows 120/min.
stat = (int)(60/gun.delay);
soldierTextData.text +=stat+"/min\n";
stat = (int)gun.range;
soldierTextData.text +=stat+"m";
}

public virtual bool SetTarget(Vector3 pos)                  
{
if (laser || tesla) return false;
// A point more than √2 from the previous request is only stored; a repeat request near it sets dir
// and starts turning. Tesla and laser never turn.
if (Vector3.SqrMagnitude(vtarget-pos)>2)
{
vtarget = pos;
return false;
}
dir = pos - transform.position;
  dir.y =0;
dir = Vector3.Normalize(dir);
move = true;
return true;
}

public virtual float GetDamage() {
float ad = 1;
// addUpgrade 0 gives ×1, 1 gives ×1.5, and any other value is itself the multiplier. For example,
// damage 10 with addUpgrade 1 and damageMul 2 gives 30.
switch (addUpgrade) {
	case 0: ad = 1; break;
	case 1: ad =1.5f; break;
	default: ad = addUpgrade; break;
}
	
	return tesla?gun.damage*ad* Commander.ElectricMul():flamethrower?gun.damage*ad:gun.damage*ad*damageMul;
}

public virtual float GetAngle() { return tesla||laser?0:barrel.localEulerAngles.y;}
public virtual void SetAngle(float a)
{if (tesla || laser) return; Vector3 angles = barrel.localEulerAngles; angles.y = a; barrel.localEulerAngles = angles;}                  

public virtual IEnumerator Shoot(GameObject pTarget)                       
{
// A null target ends the coroutine without setting busy.
if (pTarget == null) yield break;
busy = true;

if (tesla)
	monsterScript.ElectroChain(barrel.position,pTarget,4,gun.missileFake, GetDamage());
else
if (laser) {
	barrel.LookAt(pTarget.transform.position + Vector3.up*1.8f);
	// The Vector4 carries the turret's x,z as origin and the damage in w.
	pTarget.SendMessage("Hit", new Vector4(transform.position.x,0,transform.position.z, GetDamage()));
}
else
if (freezer) { if (freezeRange >0) monsterScript.FreezeMonster(pTarget.transform.position, freezeRange, GetFreezeTime()); else pTarget.SendMessage("HitFreeze",GetFreezeTime()); }
     else if (flamethrower) monsterScript.SetFireMonsterInFrontDist(barrel.position, barrel.forward, gun.range,GetDamage());
	 else if (piercing) monsterScript.HitMonsterInFrontDist(barrel.position, barrel.forward, gun.range,GetDamage());
	 else  pTarget.SendMessage("Hit",new Vector4(transform.position.x,0,transform.position.z, GetDamage()));
StartCoroutine(gun.Shoot());

// Holds busy for the gun's delay so the next shot waits.
yield return new WaitForSeconds (gun.delay);
busy = false;
}                  

    
/// <summary>
/// With autoAim, a found monster only feeds SetTarget and busy stays false, so the next frame's
/// call confirms the point and rotation starts. Otherwise it idles for gun.delay, capped at 0.5 s.
/// </summary>
public virtual IEnumerator Delay() {                  
if (autoAim) 
  {
   GameObject target = monsterScript.GetMonsterSentryGun(barrel.position, gun.range);
   if (target) {
    SetTarget(target.transform.position);
    yield break;
   }
  }

busy = true;
if (gun.delay <=0.5f) yield return new WaitForSeconds (gun.delay);
else yield return new WaitForSeconds (0.5f);
busy = false;
}
                                          
public virtual void UpdateInfo() {}
public virtual void Update() {

if (!init) Init();
else
{                                                     
//MOVE!
if (move) {
float deltaTime = Time.deltaTime;
// Splits the frame into substeps of at most 0.06 s; for example, deltaTime 0.1 gives 2 steps of
// 0.05.
int step = (int)(1+deltaTime/0.06f);
deltaTime = deltaTime/step;
float hdot = 0;
 for (int i =0; i<step; i++)
 {
   float vdot = Vector3.Dot(barrel.forward, dir);
   hdot = Vector3.Dot(barrel.right, dir);

 
   // Turns at full rSpeed when the target is behind or more than 0.25 sideways. Nearer in, it
   // turns proportionally at 4·rSpeed·hdot, and it stops below 0.01.
   if ((vdot<0)||(Mathf.Abs(hdot)>0.25f))
   	barrel.Rotate(0,rSpeed * Mathf.Sign(hdot) *  deltaTime, 0);   	
   else
   if (Mathf.Abs(hdot)>0.01f)
   	barrel.Rotate(0,rSpeed*4 * hdot * deltaTime, 0);
   else
   	{move = false; }
  }

  // Skips targeting while still far off-aim, so the turret does not fire mid-turn.
  if (Mathf.Abs(hdot)>0.3f)
  	  return;
  }
  //MOVE!

  if (busy) return;

  
GameObject target;
if (tesla)
	target = monsterScript.GetMonsterTower(barrel.position, gun.range); else
 if (laser)
 	target = monsterScript.GetNearestBoss(barrel.position, gun.range); 
 else 
   target = monsterScript.GetMonsterInFrontDist(barrel.position, barrel.forward, gun.range, flamethrower);


// StartCoroutine runs up to the first yield, so busy is already set before the next frame.
if (target)  StartCoroutine(Shoot(target)); else StartCoroutine(Delay());
} // !init

}
public virtual void Sell() {}
public virtual float GetFreezeTime() 
{
	// Computed only on first use, since afterwards maxFreezeTime is at least 4. Upgrade 234
	// outranks 233, and 237 outranks 236. Example: 7 s base with addUpgrade 1 returns 8.
	if (maxFreezeTime <1)
	{
		if (UpgradeManager.Has(234)) maxFreezeTime = 10; else
		if (UpgradeManager.Has(233)) maxFreezeTime = 7; else maxFreezeTime = 4;
		if (UpgradeManager.Has(237)) freezeRange = 3;else
		if (UpgradeManager.Has(236)) freezeRange = 2; else freezeRange = 0;
	}
		
	return maxFreezeTime + addUpgrade;
}


}
