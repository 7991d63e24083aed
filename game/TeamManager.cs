/*
 * Runs the player's side of a mission: money, recruiting soldiers and sentry guns onto spots,
 * selecting units, grenades and airstrikes, purchase dialogs, camera pan and zoom, game speed, and
 * per-mission save and load. Awake publishes the singleton, and Start reads unlock keys into
 * prices and limits, allocates the member slots, loads the mission save and may start the
 * tutorial. Update then routes keys and pointer input; a tap goes through CastRay to ProcessSpot
 * or a vehicle. Purchases pass through StartConfirmWindow and then ProcessConfirmAction, which
 * spawns or charges. Nearly every method shares the member and aliveMember slot arrays, the
 * selection (activeMember, activeSpot and the cached soldierScript or sentryGunScript), and cash.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TeamManager : MonoBehaviour
{
	/// <summary>
	/// ProcessMouseScroll blends these two speeds by the slider value MUI_data.GetFloat(8). For
	/// example, a value of 0.5 gives .2 + .5 * (1.3 - .2) = .75 world units per frame.
	/// </summary>
	public static float scrollMinSpeed = .2f;
	public static float scrollMaxSpeed = 1.3f;
	
	/// <summary>
	/// Awake sets this and OnDestroy clears it, so other scripts can reach the live manager without
	/// holding a reference.
	/// </summary>
	[System.NonSerialized]
	public static TeamManager instance;

	/// <summary>
	/// While this is true, Update returns right after the privacy-status check, and StartTutorial
	/// waits before its first step.
	/// </summary>
	private bool locked = false;
	public void Lock() { locked = true; }
	public void Unlock() { locked = false; }

	/// <summary>
	/// When set, ActivateRectruitButtons leaves every recruit button on and overwrites cash with
	/// 5000 and the team limit with 32.
	/// </summary>
	public bool availableAll;
	
	public AudioClip[] sfxAvailable, sfxUpgrade;
	public AudioClip sfxReadySG;
    public AudioClip[] sfxReady, sfxYes;
	public AudioClip sfxMedic;
    public AudioClip sfxNoCash;
    public AudioClip[] sfxGrenade, sfxManDown;
	public AudioClip sfxAirstike;

	public GameObject grenadeTutorialText;
	public Camera cam;
	public Camera camUI;
	public WaveManager waveManager;

	/// <summary>
	/// Makes the first object tagged Spot the active spot so the new unit's SetSpot message
	/// receives it, then spawns type 18 as if loaded: no charge and no availability sound. At least
	/// one Spot must exist, because spots[0] is read directly.
	/// </summary>
	public void Spawn_TV_Man()
	{
		GameObject [] spots = GameObject.FindGameObjectsWithTag("Spot");
		Vector3 pos = spots[0].transform.position;
		activeSpot = spots[0];
		SpawnSoldier(18, pos, true, 0);
		CenterCameraOnSoldier();
	}

	/// <summary>
	/// Restores a mission snapshot written by Save under keys suffixed with index, and does nothing
	/// unless SaveMission+index exists. APCs, bulldozers and spots are matched to their keys by
	/// their position in FindGameObjectsWithTag, so the scene must return them in the same order as
	/// when it was saved. Members are respawned last, because each spawn needs the spots already
	/// moved.
	/// </summary>
	public void Load(int index)
	{
		if(!SaveWrapper.HasKey("SaveMission" + index)) return;
		
		cash = SaveWrapper.GetInt("MCash" + index);
		shieldIsActive = SaveWrapper.GetInt("MShieldActive" + index) > 0;
		anyUnitIsActive = SaveWrapper.GetInt("MAnyUnitActive" + index) > 0;

		GameObject [] apc = GameObject.FindGameObjectsWithTag("Apc");
		for(int i = 0; i < apc.Length; i++)
		{
			// Vehicle flags are stored as 1 or 0 by Save, and only a positive value activates the
			// vehicle. A missing key leaves the vehicle as the scene built it.
			if(SaveWrapper.HasKey("M" + index + "APC" + i) && SaveWrapper.GetInt("M" + index + "APC" + i) > 0)
				((APC) apc[i].GetComponent(typeof(APC))).ActivateAPC();
		}
		
		GameObject [] bulldozer = GameObject.FindGameObjectsWithTag("Bulldozer");
		for(int i = 0; i < bulldozer.Length; i++)
		{
			if(SaveWrapper.HasKey("M" + index + "Bulldozer" + i) && SaveWrapper.GetInt("M" + index + "Bulldozer" + i) > 0)
				((Bulldozer) bulldozer[i].GetComponent(typeof(Bulldozer))).ActivateBulldozer();
		}

		
		// For each spot, a positive upgrade level is passed to SetUpgrade, a protect flag calls
		// Protect, and a moved flag moves the spot to its three saved coordinates.
		GameObject [] spots = GameObject.FindGameObjectsWithTag("Spot");
		Spot script;
		for(int i = 0; i < spots.Length; i++)
		{
			script = (Spot) spots[i].GetComponent(typeof(Spot));
			if(SaveWrapper.HasKey("M" + index + "Spot" + i) && SaveWrapper.GetInt("M" + index + "Spot" + i) > 0)
				script.SetUpgrade(SaveWrapper.GetInt("M" + index + "Spot" + i));
			if(SaveWrapper.HasKey("M" + index + "SpotP" + i) && SaveWrapper.GetInt("M" + index + "SpotP" + i) > 0)
				script.Protect();
			if(SaveWrapper.HasKey("M" + index + "SpotM" + i) && SaveWrapper.GetInt("M" + index + "SpotM" + i) > 0)
				script.Move(new Vector3(
					SaveWrapper.GetFloat("M" + index + "SpotPosX" + i)
				,	SaveWrapper.GetFloat("M" + index + "SpotPosY" + i)
				,	SaveWrapper.GetFloat("M" + index + "SpotPosZ" + i)
				));
		}

		if(SaveWrapper.HasKey("M" + index + "DroneNum"))
		{
			int d = SaveWrapper.GetInt("M" + index + "DroneNum");
			// SpawnDrone(true) increments droneNum without charging, so after this loop the drone
			// count and the drone button's visibility match the saved state.
			for(int i = 0; i < d; i++) SpawnDrone(true);
		}		
		
		// Member records are numbered 0 to MCount-1 and are read here in reverse, from count-1
		// down to 0.
		int count = SaveWrapper.GetInt("MCount" + index);
		while(count > 0)
		{
			count--;
			Vector3 pos = new Vector3(
				SaveWrapper.GetFloat("M" + index + "SX" + count)
			,	SaveWrapper.GetFloat("M" + index + "SY" + count)
			,	SaveWrapper.GetFloat("M" + index + "SZ" + count)
			);
			
			// Finds the spot nearest the saved position and makes it the active spot, so the
			// respawned unit's SetSpot binds it there. Save writes the spot's own position, so the
			// matching distance is normally zero.
			int min = 10000;
			float sdist;
			for(int j=0; j<spots.Length; j++) 
			{
				sdist = Vector3.Magnitude(pos-spots[j].transform.position);
				if(sdist < min) 
				{
					min = (int)sdist;
					activeSpot = spots[j];
				}
			}
			
			int st = SaveWrapper.GetInt("M" + index + "ST" + count);
			
			// A negative type denotes a sentry gun record: -1, -2 and -3 map to setup entries 7, 8
			// and 11, and any other negative value keeps 7. The angle defaults to 0 when no SA key
			// exists.
			if(st < 0)
			{
				float angle = 0;
				if(SaveWrapper.HasKey("M" + index + "SA" + count))
					angle = SaveWrapper.GetFloat("M" + index + "SA" + count);
				int gunType = 7;
				if(st == -1) gunType = 7;
				if(st == -2) gunType = 8;
				if(st == -3) gunType = 11;
				
				SpawnSentryGun(gunType, pos, true, angle);
			} else {
				// SL0 holds the soldier's level. Save writes the same value under SL1 and SL2 as
				// well.
				int si = SaveWrapper.GetInt("M" + index + "SL0" + count);
				
				// Whether a non-negative type is a turret is decided by its setup entry.
				// SpawnSentryGun leaves the new gun in activeMember, which is why the upgrade is
				// applied through activeMember.
				if(setupSoldier[st].sentryGun)
				{
					float angle = 0;
					if(SaveWrapper.HasKey("M" + index + "SA" + count))
						angle = SaveWrapper.GetFloat("M" + index + "SA" + count);
					SpawnSentryGun(st, pos, true, angle);
					
					if(SaveWrapper.HasKey("M" + index + "SU" + count) && SaveWrapper.GetInt("M" + index + "SU" + count) > 0)
					{
						((SentryGun) activeMember.GetComponent(typeof(SentryGun))).Upgrade();
					}
				} else {
					// SpawnSoldier selects the new soldier, so activeMember refers to it here. SG
					// is always read, but SM and SD are read only when present, so a record
					// without them keeps the soldier's default counts.
					SpawnSoldier(st, pos, true, si);
					Soldier s = (Soldier) activeMember.GetComponent(typeof(Soldier));
					s.grenades[0] = SaveWrapper.GetInt("M" + index + "SG" + count);
					if(SaveWrapper.HasKey("M" + index + "SM" + count))
						s.grenades[1] = SaveWrapper.GetInt("M" + index + "SM" + count);
					if(SaveWrapper.HasKey("M" + index + "SD" + count))
						s.grenades[2] = SaveWrapper.GetInt("M" + index + "SD" + count);
				}
			}
			
		}
		
		// Loading leaves the last respawned unit selected, so this clears the spot, hides the
		// spot-upgrade buttons and deselects everything.
		activeSpot = null;
		HideUpgradeSpotButtons();
		ActivateMember(null);
	}

	/// <summary>
	/// Writes the keys that Load reads, using the same tag-order indexing for vehicles and spots.
	/// Spot coordinates are written only for spots whose moved value is positive.
	/// </summary>
	public void Save(int index)
	{
		GameObject [] apc = GameObject.FindGameObjectsWithTag("Apc");
		for(int i = 0; i < apc.Length; i++)
		{
			if(((APC) apc[i].GetComponent(typeof(APC))).isActivated)
				SaveWrapper.SetInt("M" + index + "APC" + i, 1);
			else
				SaveWrapper.SetInt("M" + index + "APC" + i, 0);
		}

		GameObject [] bulldozer = GameObject.FindGameObjectsWithTag("Bulldozer");
		for(int i = 0; i < bulldozer.Length; i++)
			if(((Bulldozer) bulldozer[i].GetComponent(typeof(Bulldozer))).isActivated)
				SaveWrapper.SetInt("M" + index + "Bulldozer" + i, 1);
			else
				SaveWrapper.SetInt("M" + index + "Bulldozer" + i, 0);

		GameObject [] spots = GameObject.FindGameObjectsWithTag("Spot");
		Spot script;
		for(int i = 0; i < spots.Length; i++)
		{
			script = (Spot) spots[i].GetComponent(typeof(Spot));
			SaveWrapper.SetInt("M" + index + "Spot" + i, script.upgrade);
			SaveWrapper.SetInt("M" + index + "SpotP" + i, script.protect);
			SaveWrapper.SetInt("M" + index + "SpotM" + i, script.moved);
			if(script.moved > 0)
			{
			SaveWrapper.SetFloat("M" + index + "SpotPosX" + i, script.transform.position.x);
			SaveWrapper.SetFloat("M" + index + "SpotPosY" + i, script.transform.position.y);
			SaveWrapper.SetFloat("M" + index + "SpotPosZ" + i, script.transform.position.z);
			}
		}
		
		SaveWrapper.SetInt("M" + index + "DroneNum", droneNum);
		SaveWrapper.SetInt("MCash" + index, cash);

		SaveWrapper.SetInt("MShieldActive" + index, shieldIsActive ? 1 : 0);
		SaveWrapper.SetInt("MAnyUnitActive" + index, anyUnitIsActive ? 1 : 0);
		
		// MCount stores the memberCount counter. The loop below numbers records with its own
		// count, which grows only for alive slots, so the records are dense from 0 even when slots
		// in member have gaps.
		SaveWrapper.SetInt("MCount" + index, memberCount);
		
		int count = 0;
		Soldier soldierScript;
		SentryGun sentryGun;
		for(int i=0 ; i < member.Length; i++) 
		{
			if (!aliveMember[i])
			{
				continue;
			}
			GameObject go = member[i];
				
			soldierScript = (Soldier) go.GetComponent(typeof(Soldier));
			if(soldierScript)
			{
				// The position saved is the soldier's spot, not the soldier, so a soldier caught
				// running between spots reloads standing on its assigned spot.
				SaveWrapper.SetFloat("M" + index + "SX" + count, soldierScript.spot.transform.position.x);
				SaveWrapper.SetFloat("M" + index + "SY" + count, soldierScript.spot.transform.position.y);
				SaveWrapper.SetFloat("M" + index + "SZ" + count, soldierScript.spot.transform.position.z);
				SaveWrapper.SetInt("M" + index + "ST" + count, soldierScript.GetSoldierType());
				SaveWrapper.SetInt("M" + index + "SG" + count, soldierScript.grenades[0]);
				SaveWrapper.SetInt("M" + index + "SM" + count, soldierScript.grenades[1]);
				SaveWrapper.SetInt("M" + index + "SD" + count, soldierScript.grenades[2]);
				SaveWrapper.SetInt("M" + index + "SL0" + count, soldierScript.level);
				SaveWrapper.SetInt("M" + index + "SL1" + count, soldierScript.level);
				SaveWrapper.SetInt("M" + index + "SL2" + count, soldierScript.level);
			} else {
				sentryGun = (SentryGun) go.GetComponent(typeof(SentryGun));
				if(sentryGun)
				{
					SaveWrapper.SetFloat("M" + index + "SX" + count, sentryGun.spot.transform.position.x);
					SaveWrapper.SetFloat("M" + index + "SY" + count, sentryGun.spot.transform.position.y);
					SaveWrapper.SetFloat("M" + index + "SZ" + count, sentryGun.spot.transform.position.z);
					// A turret saves its angle, its gun type and its upgrade. Load treats a
					// negative ST as the turret codes -1 to -3 and a non-negative ST as a
					// setupSoldier index.
					SaveWrapper.SetFloat("M" + index + "SA" + count, sentryGun.GetAngle());
					SaveWrapper.SetInt("M" + index + "ST" + count, sentryGun.GetGunType());
					SaveWrapper.SetInt("M" + index + "SU" + count, sentryGun.GetUpgrade());
				}
			}
			count++;
		}
	}
	
	public void PlayAvailable()
	{
		// Random.Range with integers excludes the upper bound, so every clip index from 0 to
		// Length-1 can be picked. The sound setting is checked inside SFXPlay.
		AudioClip sfx = sfxAvailable[Random.Range(0, sfxAvailable.Length)];
		SFXPlay(sfx);
	}

	public void PlayUpgrade()
	{
		if(!MUI_data.Get((int)MUI_param.Sound)) return;
		AudioClip sfx = sfxUpgrade[Random.Range(0, sfxUpgrade.Length)];
		SFXPlay(sfx);
	}
	
	/// <summary>
	/// This stays true during Start, so the spawns in Load and the selections they trigger make no
	/// "ready" voice. It is cleared at the end of Start.
	/// </summary>
	public bool dontPlayReady = true;
	public void PlayReady()
	{
		if(dontPlayReady) return;
		AudioClip sfx = sfxReady[Random.Range(0, sfxReady.Length)];
		SFXPlay(sfx);
	}

	public void PlayReadySG()
	{
		if(dontPlayReady) return;
		SFXPlay(sfxReadySG);
	}

	public void PlayMedic()
	{
		SFXPlay(sfxMedic);
	}

	public void PlayManDown()
	{
		AudioClip sfx = sfxManDown[Random.Range(0, sfxManDown.Length)];
		SFXPlay(sfx);
	}


	public void PlayGrenade()
	{
		AudioClip sfx = sfxGrenade[Random.Range(0, sfxGrenade.Length)];
		SFXPlay(sfx);
	}

	public void PlayYes()
	{
		AudioClip sfx = sfxYes[Random.Range(0, sfxYes.Length)];
		SFXPlay(sfx);
	}


	/// <summary>
	/// All effects share one AudioSource, so starting a clip cuts off whichever clip was playing.
	/// The volume is re-read from the master level on every call, and the pitch is reset to 1.
	/// </summary>
	public void SFXPlay(AudioClip a)
	{
		if(!MUI_data.Get((int)MUI_param.Sound)) return;
		audioSrc.clip = a;
		audioSrc.volume = MUI_data.GetFloat((int)MUI_param.MasterSoundLevel);
		audioSrc.pitch = 1;
		audioSrc.Play();
	}

	AudioSource audioSrc;
	/// <summary>
	/// Awake runs before Start, so instance and the Soldier prefab loaded from Resources are ready
	/// before Load spawns anything.
	/// </summary>
	public void Awake ()
	{
		audioSrc = GetComponent<AudioSource>();
		instance = this;
		
		AntiCheat.Initialize();

		soldierPrefab = Resources.Load("Soldier") as GameObject;
		grenadeTutorialText.SetActive(false);
	}
	public void OnDestroy() { instance = null; }
	
	
	/// <summary>
	/// This coroutine runs in a fixed order: the camera bounds are read before the first clamp,
	/// prices and limits are read from unlock keys, the slot arrays are allocated, and then Load
	/// and any difficulty-3 spawn run. After one frame the price labels are set and the tutorial
	/// may start. Keyboard handling in Update stays off until gameStarted is set two seconds later,
	/// in scaled time.
	/// </summary>
	public IEnumerator Start () 
	{
		dontPlayReady = true;
		
		InitCameraBoundaries();

		HideUpgradeSpotButtons();
		
		GameObject box = GameObject.Find("RewardBox");
		ammoBox = (RewardManager) box.GetComponent(typeof(RewardManager));
		ammoBoxButton.SetActive(false);
		moveSpotButton.SetActive(false);
		confirmWindow.SetActive(false);
		droneButton.SetActive(false);

		moveSpotAvailable = SaveWrapper.HasKey("Upgrade200");

		// Both checks run, so when both keys exist 202 wins because it is assigned last.
		if(SaveWrapper.HasKey("Upgrade201")) maxTimeScaleI = 5;
		if(SaveWrapper.HasKey("Upgrade202")) maxTimeScaleI = 6;
		
		// The highest-numbered key is checked first, so the cheapest unlocked price applies. With
		// none of these keys the price is 4000.
		if(SaveWrapper.HasKey("Upgrade217")) dronePrice = 2800;
		else if(SaveWrapper.HasKey("Upgrade216")) dronePrice = 3200;
		else if(SaveWrapper.HasKey("Upgrade215")) dronePrice = 3600;
		else dronePrice = 4000;
		
		// Key 203 shows the drone button and allows one drone. The lines below raise the limit to
		// 2 or 3, and the later assignment wins.
		if(SaveWrapper.HasKey("Upgrade203"))
		{
			droneButton.SetActive(true);
			SetColoredText(droneButton, dronePrice);
			maxDroneNum = 1;
		}

		if(SaveWrapper.HasKey("Upgrade204")) maxDroneNum = 2;
		if(SaveWrapper.HasKey("Upgrade207")) maxDroneNum = 3;
		
		if(SaveWrapper.HasKey("Upgrade162")) spotUpgrade2Price = 1000;
		if(SaveWrapper.HasKey("Upgrade163")) spotUpgrade3Price = 2000;
		
		// debet is added to cash only by Cash(), which all affordability checks use, so spending
		// may push cash below zero by up to this amount. For example, with cash 300 and debet 500,
		// Cash() is 800, and a 700 unit leaves cash at -400.
		if(SaveWrapper.HasKey("Upgrade93")) debet = 2000;
		else if(SaveWrapper.HasKey("Upgrade92")) debet = 1000;
		else if(SaveWrapper.HasKey("Upgrade91")) debet = 500;
		else debet = 0;

		// Without any of these keys the field keeps its initial multiplier of 1.
		if(SaveWrapper.HasKey("Upgrade24")) zombieCashMul = 1.5f;
		else if(SaveWrapper.HasKey("Upgrade23")) zombieCashMul = 1.35f;
		else if(SaveWrapper.HasKey("Upgrade22")) zombieCashMul = 1.2f;
		else if(SaveWrapper.HasKey("Upgrade21")) zombieCashMul = 1.1f;
		
		if(SaveWrapper.HasKey("Upgrade209")) moveSpotPrice = 300;
		else if(SaveWrapper.HasKey("Upgrade208")) moveSpotPrice = 600;
		else moveSpotPrice = 1000;
		
		// Starting cash is a base amount chosen by key, passed through MissionManager.StartCash,
		// and then raised by a flat bonus. For example, Upgrade2 gives 400 before StartCash, and
		// Upgrade218 then adds 500.
		if(SaveWrapper.HasKey("Upgrade4")) cash = 1000;
		else if(SaveWrapper.HasKey("Upgrade3")) cash = 600;
		else if(SaveWrapper.HasKey("Upgrade2")) cash = 400;
		else if(SaveWrapper.HasKey("Upgrade1")) cash =300;
		else cash = 200;
		cash = MissionManager.StartCash(cash);
		
		if(SaveWrapper.HasKey("Upgrade221")) cash += 2000;
		else if(SaveWrapper.HasKey("Upgrade220")) cash += 1500;
		else if(SaveWrapper.HasKey("Upgrade219")) cash += 1000;
		else if(SaveWrapper.HasKey("Upgrade218")) cash += 500;

		screenCenter = new Vector3(Screen.width/2, Screen.height/2, 0);
		grenadeRangeMax.SetActive(false);
		UI_Text.text = "";
		UI.SetActive(false);

		// The drag factor is scaled to screen width so a full-width drag pans about the same
		// distance on any screen. At 1200 px it is 0.02 world units per drag unit.
		dragSpeed = 24.0f / Screen.width;

		spawnMenu.SetActive(false);
		spawnMenuButtons.SetActive(false);
		soldierMenu.SetActive(false);
		
		// Every slot starts empty. This must run before Load and before any spawn, because
		// FindEmptyIndex and the loops in Update index these arrays.
		member = new GameObject [maxMembers];
		aliveMember = new bool [maxMembers];
		for(int i=0; i < maxMembers; i++) 
		{
			member[i] = null;
			aliveMember[i] = false;
		}
		
		// Difficulty 2 caps the team at 3 whatever keys exist. Otherwise the highest unlocked key
		// wins, and with no key the field's initial value of 3 stays.
		if(MissionManager.difficulty == 2) maxTeamSize = 3;
		else if(SaveWrapper.HasKey("Upgrade9")) maxTeamSize = 32;
		else if(SaveWrapper.HasKey("Upgrade8")) maxTeamSize = 8;
		else if(SaveWrapper.HasKey("Upgrade7")) maxTeamSize = 6;
		else if(SaveWrapper.HasKey("Upgrade6")) maxTeamSize = 5;
		else if(SaveWrapper.HasKey("Upgrade5")) maxTeamSize = 4;
		
		UI.SetActive(true);
		ClampCamera();
		CenterCamera();

		Load(MissionManager.mIndexD);
		// Only slot 0 is checked, so the type-18 unit is spawned only when Load left the first
		// slot empty.
		if(MissionManager.difficulty == 3 && !aliveMember[0])
			Spawn_TV_Man();
		
		Print();
		// bShowInfo starts true, so this first toggle hides the side menu.
		SwitchInfo();
		yield return null;

		for(int i=0; i < sbutton.Length; i++)
			SetColoredText(sbutton[i], setupSoldier[i].price);
		SetColoredText(ammoBoxButton, ammoBoxPrice);
		SetColoredText(upgradeSpotButton, spotUpgradePrice);
		SetColoredText(upgradeSpot2Button, spotUpgrade2Price);
		SetColoredText(upgradeSpot3Button, spotUpgrade3Price);
		SetColoredText(upgradeSpotProtectButton, spotUpgradeProtectPrice);
		SetColoredText(moveSpotButton, moveSpotPrice);
		
		if(SaveWrapper.HasKey("Upgrade30")) spotUpgradeProtect = true;
		
		if(SaveWrapper.HasKey("Upgrade147")) spotUpgradeLevel = 3;
		else if(SaveWrapper.HasKey("Upgrade146")) spotUpgradeLevel = 2;
		else spotUpgradeLevel = 1;
		
		ActivateAirstrikeButton();
		ActivateRectruitButtons();
		UpdateShieldUI();

		// The tutorial runs only on mission index 0 and only when Load restored no members.
		if(MissionManager.mIndexD == 0 && Count() < 1)
			StartCoroutine(StartTutorial());
			
		StartCoroutine(CheckHealButton());
		dontPlayReady = false;
		yield return new WaitForSeconds(2);
		gameStarted = true;
	}
	
	/// <summary>
	/// Polls every 0.3 s of scaled time, so polling stops while the game is paused. It shows the
	/// heal button and refreshes its price only while the selected soldier reports NeedHeal. If the
	/// label has no SetupText, the button is hidden for good and the coroutine ends.
	/// </summary>
	public IEnumerator CheckHealButton()
	{
		SetupText script = (SetupText) healButtonText.GetComponent(typeof(SetupText));
		if(!script)
		{
			healButton.SetActive(false);
			yield break;
		}
		
		script.SetTeam(this);
		while(true)
		{
			if(soldierScript)
			{
				if(soldierScript.NeedHeal())
				{
					healButton.SetActive(true);
					script.SetPrice(soldierScript.GetHealPrice());
				}
				else healButton.SetActive(false);
			}
			else healButton.SetActive(false);
			
			yield return new WaitForSeconds(.3f);
		}
	}
	
	/// <summary>
	/// Each drone gets a height of 4 + 1.5 per existing drone, so the first three sit at 4, 5.5 and
	/// 7. The button hides once the limit is reached, and only a purchase made outside a save load
	/// is charged.
	/// </summary>
	public void SpawnDrone(bool fromSavegame)
	{
		GameObject drone = ((GameObject) Instantiate(Resources.Load("Drone"), new Vector3(0, 4, 0), Quaternion.identity));
		drone.SendMessage("InitDrone", 4 + droneNum * 1.5f);
		droneNum++;
		if(droneNum >= maxDroneNum) droneButton.SetActive(false);
		if(!fromSavegame) AddCash(-dronePrice);
	}

	public GameObject [] sbutton;
	/// <summary>
	/// sButtonAvailable records whether each recruit button is unlocked. It stays null until the
	/// first ActivateRectruitButtons call, which is why each helper checks it.
	/// </summary>
	public void sButtonOn(int i)
	{
		sbutton[i].SetActive(true);
		if(sButtonAvailable != null) sButtonAvailable[i] = true;
	}
	
	public void sButtonOff(int i)
	{
		sbutton[i].SetActive(false);
		if(sButtonAvailable != null) sButtonAvailable[i] = false;
	}

	/// <summary>
	/// Marks the button as locked but leaves it visible while anyUnitIsActive is true. This lets
	/// the player buy one locked unit, after which ProcessConfirmAction clears the any-unit state.
	/// </summary>
	public void sButtonOffAnyU(int i)
	{
		sbutton[i].SetActive(anyUnitIsActive);
		if(sButtonAvailable != null) sButtonAvailable[i] = false;
	}
	
	/// <summary>
	/// Rebuilds button visibility from scratch each call. During the tutorial every button from
	/// index 1 upward is hidden and button 0 keeps its state. Otherwise all buttons are turned on
	/// and then turned off one by one for each missing unlock. A mission-specific soldier then
	/// narrows the choice further.
	/// </summary>
	public void ActivateRectruitButtons()
	{
		sButtonAvailable = new bool[sbutton.Length];
		
		int i;
		if(tutorialStep > 0)
		{
			for(i = 1; i < sbutton.Length; i++)
				sButtonOff(i);
		} else {
			for(i = 0; i < sbutton.Length; i++)
				sButtonOn(i);
			
			if(availableAll)
			{
				cash = 5000;
				maxTeamSize = 32;
			} else {
				if(!SaveWrapper.HasKey("Upgrade10")) sButtonOffAnyU(1);
				if(!SaveWrapper.HasKey("Upgrade12")) sButtonOffAnyU(2);
				if(!SaveWrapper.HasKey("Upgrade14")) sButtonOffAnyU(3);
				
				if(!SaveWrapper.HasKey("Upgrade11")) sButtonOffAnyU(4);
				if(!SaveWrapper.HasKey("Upgrade13")) sButtonOffAnyU(5);
				
				if(!SaveWrapper.HasKey("Upgrade81")) sButtonOffAnyU(6);
				if(!SaveWrapper.HasKey("Upgrade84")) sButtonOffAnyU(7);
				if(!SaveWrapper.HasKey("Upgrade87")) sButtonOffAnyU(8);
				
				if(!SaveWrapper.HasKey("Upgrade18")) sButtonOffAnyU(9);
				if(!SaveWrapper.HasKey("Upgrade19")) sButtonOffAnyU(10);

				if(!SaveWrapper.HasKey("Upgrade148")) sButtonOffAnyU(11);
				if(!SaveWrapper.HasKey("Upgrade149")) sButtonOffAnyU(12);
				if(!SaveWrapper.HasKey("Upgrade150")) sButtonOffAnyU(13);
				if(!SaveWrapper.HasKey("Upgrade151")) sButtonOffAnyU(14);
				if(!SaveWrapper.HasKey("Upgrade155")) sButtonOffAnyU(15);
				
				if(!SaveWrapper.HasKey("Upgrade28")) sButtonOffAnyU(16);
				if(!SaveWrapper.HasKey("Upgrade29")) sButtonOffAnyU(17);		
				
				if(!UpgradeManager.Has(230)) sButtonOffAnyU(20);
				if(!UpgradeManager.Has(231)) sButtonOffAnyU(19);
				if(!UpgradeManager.Has(232)) sButtonOffAnyU(21);
				
				if(!UpgradeManager.Has(238)) sButtonOffAnyU(22);
				if(!UpgradeManager.Has(239)) sButtonOffAnyU(23);
				if(!UpgradeManager.Has(240)) sButtonOffAnyU(24);
				if(!UpgradeManager.Has(241)) sButtonOffAnyU(25);
				if(!UpgradeManager.Has(242)) sButtonOffAnyU(26);
				if(!UpgradeManager.Has(243)) sButtonOffAnyU(27);

				if(!UpgradeManager.Has(401)) sButtonOffAnyU(28);
				if(!UpgradeManager.Has(402)) sButtonOffAnyU(29);
				if(!UpgradeManager.Has(403)) sButtonOffAnyU(30);
				if(!UpgradeManager.Has(404)) sButtonOffAnyU(31);

				// When the mission fixes a soldier type, only that button is turned on and all
				// others are turned off, except indices 28 to 31, which keep the unlock state set
				// just above.
				int mSoldier = MissionManager.GetMissionSoldier();
				if(mSoldier > -1)
				{
					for(i = 0; i < sbutton.Length; i++)
					{
						if(i == mSoldier)
							sButtonOn(i);
						else
						if(i < 28 || i > 31)
							sButtonOff(i);
					}
				}
				
				// This runs once per manager: the flag is cleared and the template is destroyed.
				// Each button hidden at that moment gets a placeholder copy at its position, under
				// the same parent and with the same scale.
				if(createEmptyButtons)
				{
					createEmptyButtons = false;
					for(i = 0; i < sbutton.Length; i++)
					{
						if(!sbutton[i].activeSelf)
						{
							GameObject placeholder = (GameObject) Instantiate(emptyButton, sbutton[i].transform.position, sbutton[i].transform.rotation);
							placeholder.transform.parent = sbutton[i].transform.parent;
							placeholder.transform.localScale = sbutton[i].transform.localScale;
						}
					}
					Destroy(emptyButton);
				}
			}
		}
	}

	/// <summary>
	/// The cheapest unlocked price wins. With none of the keys the button is hidden and
	/// airstrikePrice keeps its current value, which is 500 initially.
	/// </summary>
	public void ActivateAirstrikeButton()
	{
		airstrikeButton.SetActive(true);
		if(SaveWrapper.HasKey("Upgrade104")) airstrikePrice = 200;
		else if(SaveWrapper.HasKey("Upgrade103")) airstrikePrice = 300;
		else if(SaveWrapper.HasKey("Upgrade102")) airstrikePrice = 400;
		else if(SaveWrapper.HasKey("Upgrade101")) airstrikePrice = 500;
		else airstrikeButton.SetActive(false);
		SetColoredText(airstrikeButton, airstrikePrice);
	}

	int maxDroneNum = 1;
	int droneNum = 0;
	int dronePrice = 4000;
	int airstrikePrice = 500;

	public bool createEmptyButtons = true;
	
	int tutorialStep = 0;

	/// <summary>
	/// 0 means no tutorial. StartTutorial moves through steps 1 to 12 and resets to 0, and Print,
	/// the recruit buttons and StartConfirmWindow all branch on this value.
	/// </summary>
	public bool IsTutorial() {
        return tutorialStep > 0;
    }

	public void ClearInterface() {
		spawnMenuButtons.SetActive(false);
	}

	/// <summary>
	/// Looks up the child named "Text" and gives its SetupText the price and this manager. If that
	/// component is absent, the label is left unchanged.
	/// </summary>
	public void SetColoredText(GameObject go, int price)
	{
		Transform child = go.transform.Find("Text");
		SetupText script = (SetupText) child.gameObject.GetComponent(typeof(SetupText));
		if(script)
		{
			script.SetPrice(price);
			script.SetTeam(this);
		}
	}
	
	/// <summary>
	/// rest holds the fractional part of zombie payouts, which AddCashZombie carries into the next
	/// kill.
	/// </summary>
	float rest = 0;
	public int cash = 2000;
	
	int sellPrice;

	public int GetCash() { return cash; }

	/// <summary>
	/// Returns the first slot whose object is null, or -1 when all maxMembers slots are in use.
	/// </summary>
	public int FindEmptyIndex()
	{
		for(int i=0; i<maxMembers; i++) 
			if(member[i] == null)
				return i;

		return -1;
	}

	/// <summary>
	/// Count returns the running counter, while TeamCount scans aliveMember. The spawn, remove and
	/// sell paths each adjust both so they stay equal.
	/// </summary>
	public int Count()
	{
		return memberCount;
	}

	/// <summary>
	/// These are parallel arrays indexed by slot. aliveMember marks a slot whose unit belongs to
	/// the team, and member holds the object itself.
	/// </summary>
	GameObject [] member;
	bool [] aliveMember;
	GameObject [] survivor;
	GameObject activeMember;
	int memberCount = 0;
	int maxTeamSize = 3;

	public int maxMembers = 128;
	/// <summary>
	/// A player purchase first checks Cash(), including debet, charges the price and closes the
	/// menus, while a load skips all of that. The unit then takes a free slot and receives its
	/// menus and the current activeSpot through messages, so callers must set activeSpot first.
	/// Finally it is selected, and the spot-upgrade buttons are shown for its spot.
	/// </summary>
	public void SpawnSoldier(int soldierType, Vector3 pos, object fromLoad, int ilevel)
	{
		if(!System.Convert.ToBoolean(fromLoad))
		{
			if(Cash() < setupSoldier[soldierType].price)
			{
				SFXPlay(sfxNoCash);
				return;
			}
			AddCash(-setupSoldier[soldierType].price);

			spawnMenu.SetActive(false);
			spawnMenuButtons.SetActive(false);
			moveSpotButton.SetActive(false);
		}


		int slot = FindEmptyIndex();
		
		if(slot < 0) return; // maximum reached
		
		member[slot] = (GameObject) Instantiate(soldierPrefab, pos, Quaternion.identity);
		((Soldier) (member[slot].GetComponent(typeof(Soldier)))).SetupSoldier(soldierType, ilevel, setupSoldier[soldierType]);
		member[slot].SendMessage("SetSoldierMenu", soldierMenu);
		member[slot].SendMessage("SetSoldierText", soldierText);
		member[slot].SendMessage("SetSoldierTextData", soldierTextData);
		member[slot].SendMessage("Select", true);
		member[slot].SendMessage("SetSpot", activeSpot);
		
		aliveMember[slot] = true;
		memberCount++;
		// spawned is never reset. Until the first spawn, GetNearestMemeber and Hit return
		// immediately.
		spawned = true;
		UpdateInfo();
		ActivateMember(member[slot]);

		if(!System.Convert.ToBoolean(fromLoad)) PlayAvailable();
		
		member[slot].SendMessage("PrintStats");
		Print();
		
		ShowUpgradeSpotButtons();
	}

	GameObject soldierPrefab;

	Soldier soldierScript;
	SentryGun sentryGunScript;
	
	public SetupSoldier [] setupSoldier;

	public int GetSentryGunPrice(int type)
	{
		return setupSoldier[type].price;
	}

	/// <summary>
	/// Follows the same flow as SpawnSoldier but instantiates the setup entry's own turret prefab.
	/// It also sends the turret its angle, its type index and its price.
	/// </summary>
	public void SpawnSentryGun(int type, Vector3 pos, bool fromLoad, float angle)
	{
		if(!fromLoad)
		{
			int price = GetSentryGunPrice(type);
			if(Cash() < price)
			{
				SFXPlay(sfxNoCash);
				return;
			}
			AddCash(-price);

			spawnMenu.SetActive(false);
			spawnMenuButtons.SetActive(false);
			ammoBoxButton.SetActive(false);
			moveSpotButton.SetActive(false);
		}

		int slot = FindEmptyIndex();
		
		if(slot < 0) return; // maximum reached
		
		member[slot] = (GameObject) Instantiate(setupSoldier[type].sentryGunPrefab, pos, Quaternion.identity);
		member[slot].SendMessage("SetSoldierText", soldierText);
		member[slot].SendMessage("SetSoldierTextData", soldierTextData);
		member[slot].SendMessage("SetSoldierMenu", soldierMenu);
		member[slot].SendMessage("Select", true);
		member[slot].SendMessage("SetSpot", activeSpot);
		member[slot].SendMessage("SetAngle", angle);
		member[slot].SendMessage("SetGunType", type);
		member[slot].SendMessage("SetPrice", GetSentryGunPrice(type));

		aliveMember[slot] = true;
		memberCount++;
		spawned = true;
		UpdateInfo();
		ActivateMember(member[slot]);

		if(!fromLoad) PlayAvailable();
		
		Print();
		
		ShowUpgradeSpotButtons();
	}

	/// <summary>
	/// Only alive members with a Soldier component are considered, so turrets are never returned.
	/// Squared distances are compared against 90000, which means only soldiers within 300 units
	/// qualify, and null is returned before the first spawn.
	/// </summary>
	public GameObject GetNearestMemeber(Vector3 pos)
	{
		if(!spawned) return null;
		
		GameObject ret = null;
		int min = 90000;
		
		int mLen = member.Length;
		for(int i=0; i<mLen; i++) 
		{
			GameObject go = member[i];
			if(go)
			{
				if(aliveMember[i] && (Soldier) go.GetComponent(typeof(Soldier)))
				{
					float dist = (go.transform.position - pos).sqrMagnitude;
					if(dist < min)
					{
						min = (int) dist;
						ret = go;
					}
				}
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// The range is squared once so it can be compared with squared distances. An active shield
	/// halves the damage, for example 30 becomes 15. Position and damage travel together in one
	/// Vector4, with damage in w, to each alive soldier strictly inside the range.
	/// </summary>
	public void Hit(Vector3 pos, float range, int damage)
	{
		if(!spawned) return;
		
		range *= range;
		
		float dmg = damage;
		
		if(shieldIsActive)
			dmg *= .5f;
		
		Vector4 mpos = new Vector4(pos.x, pos.y, pos.z, dmg);
		int mLen = member.Length;
		for(int i=0; i<mLen; i++) 
		{
			GameObject go = member[i];
			if(go)
			{
				Soldier script = (Soldier) go.GetComponent(typeof(Soldier));
				if(go && aliveMember[i] && script)
				{
					float dist = (go.transform.position - pos).sqrMagnitude;
					if(dist < range)
						script.Hit(mpos);
				}
			}
		}
	}
	
	Bulldozer bulldozer;
	APC apc;
	
	/// <summary>
	/// The UI camera is tested first with a 5-unit ray. Any UI hit consumes the tap, and only
	/// objects tagged "Trigger" act on it. A world hit is handled next: an armed grenade or
	/// airstrike takes precedence over every tag, and otherwise the hit is dispatched by tag. As a
	/// last resort, a selected turret is aimed at the point.
	/// </summary>
	public void CastRay()
	{
		RaycastHit rayHit = new RaycastHit();
		
		Ray ray = camUI.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(ray, out rayHit, 5))
		{
			if(rayHit.transform.tag == "Trigger") ProcessButton(rayHit.transform.gameObject);
		} else {
			ray = cam.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out rayHit))
			{
				if(grenade > 0)
				{
					CommandGrenade(rayHit.point);
				} else {
				
				if(rayHit.transform.tag == "Spot") ProcessSpot(rayHit.transform.gameObject);
				else
				if(rayHit.transform.tag == "soldier") 
				{
					// Tapping a soldier is handled exactly like tapping the spot it is assigned
					// to.
					GameObject spot = ((Soldier) rayHit.transform.gameObject.GetComponent(typeof(Soldier))).spot;
					ProcessSpot(spot);
				} else if(rayHit.transform.tag == "Bulldozer") {
					if(!CanOperateBulldozer()) return;
					
					// The tapped bulldozer is stored so that ActivateBulldozer, run after the
					// confirm dialog, knows which one to activate. The apc field below is used the
					// same way.
					bulldozer = (Bulldozer) rayHit.transform.gameObject.GetComponent(typeof(Bulldozer));
					if(!bulldozer) return;
					
					if(bulldozer.isActivated)
					{
						bulldozer.Go();
					} else {
						StartConfirmWindow("tBulldozerQuestion");
					}
				} else if(rayHit.transform.tag == "Apc") {
					if(!CanOperateAPC()) return;
					
					apc = (APC) rayHit.transform.gameObject.GetComponent(typeof(APC));
					if(!apc) return;
					
					// Tapping an APC that is already activated does nothing.
					if(!apc.isActivated)
					{
						StartConfirmWindow("tAPCQuestion");
					}
				} else if(rayHit.transform.tag == "Banner") {
					StartCoroutine(ProcessBanner(rayHit.transform.gameObject));
				}
				else
				if(activeMember && activeMember.GetComponent(typeof(SentryGun)) 
					&& ((SentryGun) activeMember.GetComponent(typeof(SentryGun))).SetTarget(rayHit.point))
						PlayReadySG();
				}
			}
		}
	}

	/// <summary>
	/// Frees the unit's slot, deselects it if it was selected, and plays the man-down sound for
	/// non-decoy soldiers. An object not found in member returns early, so a repeated call does not
	/// decrement the count twice.
	/// </summary>
	public void RemoveMember(GameObject go)
	{
		int slot = GetMemberIndex(go);
		
		if(slot < 0) return;
		
		memberCount--;
		aliveMember[slot] = false;
		member[slot] = null;
		if(go == activeMember) ActivateMember(null);
		if(go.GetComponent(typeof(Soldier)) && !((Soldier) go.GetComponent(typeof(Soldier))).IsDecoy())
			PlayManDown();
	}
	
	public int TeamCount()
	{
		int ret = 0;
		for(int i = 0; i < member.Length; i++) 
			if(aliveMember[i]) ret++;
		return ret;
	}

	public bool HasSoldierOfType(int t)
	{
		for(int i = 0; i < member.Length; i++) 
			if(aliveMember[i] 
				&& member[i].GetComponent(typeof(Soldier)) 
				&& ((Soldier) member[i].GetComponent(typeof(Soldier))).type == t) return true;

		return false;
	}

	/// <summary>
	/// On difficulty 3 the result is 1 while an alive type-18 soldier exists and 0 otherwise. On
	/// other difficulties it counts alive members with a Soldier component, so turrets are not
	/// included.
	/// </summary>
	public int SoldiersCount()
	{
		if(MissionManager.difficulty == 3) 
		{
			for(int i = 0; i < member.Length; i++) 
				if(aliveMember[i] 
					&& member[i].GetComponent(typeof(Soldier)) 
					&& ((Soldier) member[i].GetComponent(typeof(Soldier))).type == 18) return 1;
	
			return 0;
		} else {
			int ret = 0;
			for(int i = 0; i < member.Length; i++) 
				if(aliveMember[i] && member[i].GetComponent(typeof(Soldier)))
					ret ++;
			return ret;
		}
	}
		
	/// <summary>
	/// Always closes the spawn menu and caches the scripts of go, and the sell button is hidden for
	/// civil soldiers. Passing the already selected object only refreshes activeSpot and the
	/// marker. Any other value deselects the current unit, hides the marker, and then selects go
	/// only if it sits in an alive slot. Null just clears the selection.
	/// </summary>
	public void ActivateMember(GameObject go)
	{
		spawnMenu.SetActive(false);
		spawnMenuButtons.SetActive(false);

		if(go)
		{
			soldierScript = (Soldier) go.GetComponent(typeof(Soldier));
			sentryGunScript = (SentryGun) go.GetComponent(typeof(SentryGun));
			if(soldierScript && soldierScript.IsCivil())
			{
				sellButton.SetActive(false);
			} else {
				sellButton.SetActive(true);
			}
		}
		else
		{
			soldierScript = null;
			sentryGunScript = null;
		}

		if(activeMember && activeMember == go)
		{
			if(soldierScript && soldierScript.spot)
			{
				activeSpot = ((Soldier) go.GetComponent(typeof(Soldier))).spot;
				spotSelect.transform.position = activeSpot.transform.position;
			} else
			if(sentryGunScript && sentryGunScript.spot)
			{
				activeSpot = sentryGunScript.spot;
				spotSelect.transform.position = activeSpot.transform.position;
			}
			
		} else {
			if(activeMember) activeMember.SendMessage("Select", false);
			
			soldierMenu.SetActive(false);
			GrenadeOff();
			activeMember = null;
			activeSpot = null;
			// The marker is hidden by moving it 5000 units up instead of deactivating it.
			spotSelect.transform.position = new Vector3(0, 5000, 0);
			UpdateInfo();
			
			if(go)
			{

			int slot = GetMemberIndex(go);
			
			if(slot >= 0 && aliveMember[slot])
			{
				if(soldierScript && !soldierScript.IsDecoy()) PlayReady();
				else
				if(sentryGunScript) PlayReadySG();
				
				activeMember = go;
				soldierMenu.SetActive(true);
				activeMember.SendMessage("Select", true);

				if(soldierScript && soldierScript.spot)
				{
					activeSpot = ((Soldier) go.GetComponent(typeof(Soldier))).spot;
					spotSelect.transform.position = activeSpot.transform.position;
				} else
				if(sentryGunScript && sentryGunScript.spot)
				{
					activeSpot = sentryGunScript.spot;
					spotSelect.transform.position = activeSpot.transform.position;
				}
				UpdateInfo();
			}
			}
		}
	}

	bool spawned = false;
	
	public int GetMemberIndex(GameObject go)
	{
		for(int i = 0; i<member.Length; i++) 
			if(member[i] == go) return i;
		
		return -1;
	}

	
	
	public Transform pCamera;
	public GameObject emptyButton;
	
	public GameObject grenadeRangeMax;
	
	
	public GameObject spotSelect;
	
	int debet;
	float gRangeMin = 2.5f;
	float gRangeMax = 20;

	/// <summary>
	/// Passing the mode already armed disarms it. Hand grenades, codes below 10, show a range
	/// circle 2 * gRangeMax = 40 units across around the selected unit, so a unit must be selected.
	/// Codes up to 10, which includes the airstrike, ask every member to show its range. The
	/// move-spot code 100 does neither.
	/// </summary>
	public void GrenadeOn(int g)
	{
		if(g == grenade)
		{
			GrenadeOff();
			return;
		}
		
		grenadeTutorialText.SetActive(false);
		spawnMenuButtons.SetActive(false);
		grenade = g;
		Print();
		
		if(g < 10)
		{
			grenadeRangeMax.SetActive(true);
			grenadeRangeMax.transform.position = activeMember.transform.position + new Vector3(0, 0.1f, 0);
			grenadeRangeMax.transform.localScale = new Vector3(gRangeMax * 2, gRangeMax * 2, gRangeMax * 2);
		}

		if(g <= 10)
		{
		int mLen = member.Length;
		for(int i=0; i<mLen; i++) 
			if(aliveMember[i]) member[i].SendMessage("GrenadeRange", true);
		}
	}
	
	public void GrenadeOff()
	{
		grenade = 0;
		Print();
		grenadeRangeMax.SetActive(false);
		
		int mLen = member.Length;
		for(int i=0; i<mLen; i++) 
			if(aliveMember[i]) member[i].SendMessage("GrenadeRange", false);
	}
	
	/// <summary>
	/// Any script can raise this static flag. The next unlocked Update asks every member to refresh
	/// its info and then clears the flag.
	/// </summary>
	[System.NonSerialized]
	public static bool updateMembersNow = false;

	float direction = 270;
	/// <summary>
	/// zoom is the camera height. Zoom clamps it to 8 to 20, and the camera pitch is derived from
	/// it.
	/// </summary>
	float zoom = 11;

	bool mouseDown;
	bool mouseDrag;
	
	string moveSpotResultText = "";
	
	Vector3 screenCenter = new Vector3(200, 200, 0);
	
	/// <summary>
	/// grenade holds the current targeting mode, as used by Print and CommandGrenade: 0 means none,
	/// 1 to 5 are thrown grenades, 10 is an airstrike and 100 is moving a spot.
	/// </summary>
	int grenade = 0;
	string wave = "";
	
	/// <summary>
	/// boundaries is set by InitCameraBoundaries when both marker objects exist, and ClampCamera
	/// then uses the local bounds instead of MissionManager.
	/// </summary>
	public bool boundaries;
	public Vector3 cameraMin;
	public Vector3 cameraMax;
	
	public void SetWave(string a) 
	{
		wave = a;
		Print();
	}
	
	/// <summary>
	/// The top line shows cash, the wave, the current per-zombie payout and the zombie HP. The info
	/// line is hidden while the spawn menu is open. Otherwise the first matching hint in priority
	/// order is shown: tutorial, armed mode, no spot, empty team, tap-to-run, turret rotate hint,
	/// crate ready. If no hint applies, the line is hidden before the backdrop is resized.
	/// </summary>
	public void Print()
	{
		UI_Text.text = Format.Cash(cash) + "    " + wave + "  ($" + GetCashZombie() + " HP: " + MissionManager.GetZombieHP() + ")";
		
		if(UI_Text.gameObject.activeInHierarchy) UI_Text.gameObject.SendMessage("TextChanged");
		
		
		if(spawnMenuButtons.activeSelf)
			UI_InfoText.gameObject.SetActive(false);
		else {
			UI_InfoText.gameObject.SetActive(true);

			if(UI_InfoText.gameObject.activeInHierarchy)			
			if(tutorialStep > 0) UI_InfoText.gameObject.SendMessage("StartPulse");
			else UI_InfoText.gameObject.SendMessage("StopPulse");

			int sLevel = 0;
			if(soldierScript) 
				sLevel = soldierScript.GetLevel();
			
			if(tutorialStep > 0)
			{
				UI_InfoText.text = Trl.Get("tTutorialStep" + tutorialStep);
				// Tutorial step 9 adds the names of the keys bound to the spawn menu and to
				// keyboard help, but only on platforms with a keyboard.
				if(tutorialStep == 9 && Platform.keyboardAvailable)
				{
					string tutS9Kbd = Trl.Get("tTutorialStep9_Kbd");
					tutS9Kbd = string.Format(tutS9Kbd, KeyboardShortcuts.GetKeyName(KbdShortcut.SpawnMenu), KeyboardShortcuts.GetKeyName(KbdShortcut.KeyboardHelp));
					UI_InfoText.text += "\n" + tutS9Kbd;
				}
			} else
			if(grenade == 1)
				UI_InfoText.text = Trl.Get("tThrowGrenade") + "\n" + Trl.Get("tDamage") + ": " + Grenade.GetDamage(1, sLevel) + "   " + Trl.Get("tCashx2");
			else
			if(grenade == 2)
				UI_InfoText.text = Trl.Get("tThrowMolotov") + "\n" + Trl.Get("tDamage") + ": " + Grenade.GetDamage(3, sLevel) + "/s";
			else
			if(grenade == 3)
				UI_InfoText.text = Trl.Get("tThrowDynamite") + "\n" + Trl.Get("tDamage") + ": " + Grenade.GetDamage(2, sLevel) + "   " + Trl.Get("tCashx2");
			else
			if(grenade == 4)
				UI_InfoText.text = Trl.Get("tThrowAcidGrenade");
			else
			if(grenade == 5)
				UI_InfoText.text = Trl.Get("tThrowFreezeGrenade");
			else
			if(grenade == 10)
				UI_InfoText.text = Trl.Get("tLaunchAirstrike") + "\n" + Trl.Get("tDamage") + ": 15 x " + Grenade.GetDamage(5, 0);
			else
			if(grenade == 100)
			{
				UI_InfoText.text = Trl.Get("tMoveSpot");
				if(moveSpotResultText != "")
					UI_InfoText.text += "\n" + moveSpotResultText;
			}
			else
			if(activeSpot == null) UI_InfoText.text = Trl.Get("tSelectSlot");
			else
			if(TeamCount() < 1) UI_InfoText.text = Trl.Get("tTutRecruit");
			else
			if(activeSpot != null && soldierScript && !soldierScript.IsDecoy() && soldierScript.spot != activeSpot)
				UI_InfoText.text = Trl.Get("tTapToRun");
			else
			if(sentryGunScript && sentryGunScript.ShowRotateText())
				UI_InfoText.text = Trl.Get("tHint8");
			else
			if(RewardManager.alive) UI_InfoText.text = Trl.Get("tCrateReady");
			else
			{
				UI_InfoText.gameObject.SetActive(false);
				return;
			}

			// The backdrop is sized from the text's rendered bounds, normalized by .4 /
			// localScale.x. For example, bounds of 2 by 0.5 at scale 0.2 become 4 by 1, giving a
			// backdrop 10.8 wide and 3 high.
			Vector3 bukva = UI_InfoText.GetComponent<Renderer>().bounds.size;
			float scale = .4f / UI_InfoText.transform.localScale.x;
			bukva *= scale;
			float width = bukva.x *2.7f;
			
			UI_InfoText_darken.transform.localScale = new Vector3(width, bukva.y*3, UI_InfoText_darken.transform.localScale.z);
		}
	}
	
	/// <summary>
	/// Negative amounts are used for spending. There is no lower bound here, so affordability must
	/// be checked by the caller through Cash().
	/// </summary>
	public void AddCash(int i)
	{
		cash += i;
		Print();
	}
	
	float zombieCashMul = 1;
	
	/// <summary>
	/// The base payout falls as cash grows. Between 2000 and 8000 it is 2 * (9 - cash/1000) with
	/// integer division, so cash 4500 gives 2 * (9 - 4) = 10. It is then scaled by both
	/// multipliers, and difficulty 3 adds 1 afterwards.
	/// </summary>
	public float GetCashZombie()
	{
		int payout;
		if(this.cash > 25000) payout = 1;
		else if(this.cash > 17000) payout = 2;
		else if(this.cash > 8000) payout = 3;
		else if(this.cash < 2000) payout = 15;
		else payout = 2 * (9 - this.cash/1000);
		
		float cashZombie = payout * zombieCashMul * MissionManager.GetZombieCashMul();

		if(MissionManager.difficulty == 3) cashZombie += 1;
		
		return cashZombie;
	}
	
	/// <summary>
	/// Pays the whole part and carries the fraction in rest. For example, with payouts of 10.35:
	/// the first kill pays 10 and keeps 0.35, the second pays 10 and keeps 0.7, and the third sees
	/// 11.05, pays 11 and keeps 0.05. A payout of zero or less changes nothing.
	/// </summary>
	public void AddCashZombie()
	{
		float payout = GetCashZombie();
		if(payout <= 0) return;
		payout += rest;
		rest = payout * 100 % 100 / 100;
		payout -= rest;
		this.cash = (int)(this.cash + payout);

		Print();
	}

	/// <summary>
	/// Uses cash tiers like GetCashZombie but with fixed amounts and no fractional carry.
	/// Difficulty 4 divides with integers, for example 800 / 20 = 40, before the multipliers are
	/// applied.
	/// </summary>
	public void AddCashZombieBoss()
	{
		int payout;
		if(this.cash > 25000) payout = 200;
		else if(this.cash > 17000) payout = 400;
		else if(this.cash > 8000) payout = 500;
		else if(this.cash < 2000) payout = 800;
		else payout = 1000;
		
		if(MissionManager.difficulty == 4) payout /= 20;
		
		float cashBoss = payout * zombieCashMul * MissionManager.GetZombieCashMul();

		if(cashBoss <= 0) return;

		this.cash = (int)(this.cash + cashBoss);

		Print();
	}
	
	/// <summary>
	/// Adds the given cash and restarts only alive soldiers. Turrets are not restarted.
	/// </summary>
	public void Restart(int c)
	{
		AddCash(c);

		int mLen = member.Length;
		for(int i=0; i<mLen; i++) 
		{
			GameObject go = member[i];
			if(go)
			{
				Soldier script = (Soldier) go.GetComponent(typeof(Soldier));
				if(aliveMember[i] && script) 
					script.Restart();
			}
		}
		Print();
	}

	/// <summary>
	/// The price comes from the cached soldier or turret script, or 0 if neither is set. go is
	/// copied first because ActivateMember(null) clears activeMember, and Sell is sent before the
	/// object is destroyed.
	/// </summary>
	public void SellSoldier()
	{
		if(!activeMember) return;
		
		HideUpgradeSpotButtons();
		
		int slot = GetMemberIndex(activeMember);
		if(slot < 0) return;
		
		sellPrice = soldierScript ? soldierScript.GetSellPrice() : sentryGunScript ? sentryGunScript.GetSellPrice() : 0;
		AddCash(sellPrice);

		// aliveMember is cleared while member[slot] still holds the object. The slot counts as free
		// in FindEmptyIndex once Unity destroys the object, because Unity's == null is true for
		// destroyed objects.
		memberCount--;
		aliveMember[slot] = false;
		GameObject go = activeMember; 
		go.SendMessage("Sell");
		ActivateMember(null);
		Destroy(go);
	}
	
	/// <summary>
	/// Returns the first alive member within range in slot order, whether soldier or turret, not
	/// necessarily the nearest one.
	/// </summary>
	public GameObject GetSoldierAround(Vector3 pos, float range)
	{
		range *= range;
		
		int mLen = member.Length;
		for(int i=0; i<mLen; i++) 
			if(aliveMember[i] && (member[i].transform.position - pos).sqrMagnitude < range) return member[i];
		
		return null;
	}
	
	public GameObject GetSoldierOnSpot(GameObject spot)
	{
		for(int i=0; i<member.Length; i++) 
		{
			if(aliveMember[i])
			{
				if(member[i].GetComponent(typeof(Soldier)) && ((Soldier) member[i].GetComponent(typeof(Soldier))).spot == spot) return member[i];
				if(member[i].GetComponent(typeof(SentryGun)) && ((SentryGun) member[i].GetComponent(typeof(SentryGun))).spot == spot) return member[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// This only turns buttons on, so callers hide them first. Each upgrade level shows the next
	/// button only when spotUpgradeLevel allows it: level 1 shows the second button only if the
	/// level is above 1, and level 2 shows the third only if it is above 2.
	/// </summary>
	public void ShowUpgradeSpotButtons()
	{
		if(!activeSpot) HideUpgradeSpotButtons();
		else
		{
		if(((Spot) activeSpot.GetComponent(typeof(Spot))).protect == 0 && spotUpgradeProtect)
			upgradeSpotProtectButton.SetActive(true);
			
		if(((Spot) activeSpot.GetComponent(typeof(Spot))).upgrade == 0)
			upgradeSpotButton.SetActive(true);
			
		if(((Spot) activeSpot.GetComponent(typeof(Spot))).upgrade == 1 && spotUpgradeLevel > 1)
			upgradeSpot2Button.SetActive(true);

		if(((Spot) activeSpot.GetComponent(typeof(Spot))).upgrade == 2 && spotUpgradeLevel > 2)
			upgradeSpot3Button.SetActive(true);
		}
	}
	
	public void HideUpgradeSpotButtons()
	{
		upgradeSpotProtectButton.SetActive(false);
		upgradeSpotButton.SetActive(false);
		upgradeSpot2Button.SetActive(false);
		upgradeSpot3Button.SetActive(false);
	}
	
	bool spotUpgradeProtect = false;
	int spotUpgradeLevel = 1;

	/// <summary>
	/// Handles a tap on a spot. A second tap on the already selected, empty spot while a non-decoy
	/// soldier is selected sends that soldier to it. Any other tap selects the spot: an occupied
	/// spot selects its occupant, and an empty one offers the crate, spot moving and, if the team
	/// has room, recruiting.
	/// </summary>
	public void ProcessSpot(GameObject spot)
	{
		if(MUI_data.Get(4)) MUI_Sound.Play(0);
		
		confirmWindow.SetActive(false);
		HideUpgradeSpotButtons();
		
		GameObject memberOnSpot = GetSoldierOnSpot(spot);
		// The spot == activeSpot test makes the first tap on an empty spot only select it, which
		// is when Print shows the tap-to-run hint. The second tap then moves the soldier.
		if(!memberOnSpot && activeMember && spot == activeSpot && soldierScript && !soldierScript.IsDecoy())
		{
			moveSpotButton.SetActive(false);
			activeMember.SendMessage("SetSpot", spot);
			CommandMove(spot.transform.position);

			spawnMenu.SetActive(false);
			spawnMenuButtons.SetActive(false);

			activeSpot = spot;
			spotSelect.transform.position = spot.transform.position;

			ShowUpgradeSpotButtons();
			
			Print();
		} else {
			activeSpot = spot;
			spotSelect.transform.position = spot.transform.position;
			ShowUpgradeSpotButtons();
			
			if(memberOnSpot)
			{
				if(!memberOnSpot.GetComponent(typeof(Soldier)) || ((Soldier) memberOnSpot.GetComponent(typeof(Soldier))).IsDecoy()) 
					ammoBoxButton.SetActive(false);
				else if(!RewardManager.alive) ammoBoxButton.SetActive(true);
				
				moveSpotButton.SetActive(false);

				spawnMenuButtons.SetActive(false);

				spawnMenu.SetActive(false);
				ActivateMember(memberOnSpot);
			} else {
				if(!RewardManager.alive) ammoBoxButton.SetActive(true);
				if(moveSpotAvailable) moveSpotButton.SetActive(true);
				
				// A selected turret cannot walk, so it is deselected. A selected soldier stays
				// selected so that a second tap can send it here.
				if(activeMember && activeMember.GetComponent(typeof(SentryGun)))
				{
					((SentryGun) activeMember.GetComponent(typeof(SentryGun))).Select(false);
					activeMember = null;
				}
				
				int count = TeamCount();
				if(maxTeamSize > count)
				{
					spawnMenu.SetActive(true);
					// With an empty team, the recruit buttons open at once instead of waiting for
					// the player to open the menu.
					if(count < 1) ShowSpawnMenu();
				} else {
					spawnMenu.SetActive(false);
					spawnMenuButtons.SetActive(false);
				}
			}

			Print();
		}
	}

	public void ShowSpawnMenu()
	{
		spawnMenuButtons.SetActive(true);
		UI_TeamSizeText.text = Trl.Get("tTutRecruit") + "  [ " + Count() + " / " + maxTeamSize + " ]";
		UpdateAnyUnitUI();
	}

	/// <summary>
	/// With nothing selected the price stays 0, so the check succeeds.
	/// </summary>
	public bool HaveCashForUpgrade()
	{
		int price = 0;
		if(soldierScript) price = soldierScript.GetUpgradePrice();
		else if(sentryGunScript) price = sentryGunScript.GetUpgradePrice();
		return Cash() >= price;
	}

	/// <summary>
	/// Cash is checked again here because the confirm dialog may stay open while cash changes.
	/// </summary>
	public void Upgrade()
	{
		int price;
		if(soldierScript)
		{
			price = soldierScript.GetUpgradePrice();
			if(Cash() >= price)
			{
				AddCash(-price);
				soldierScript.Upgrade();
				PlayUpgrade();
			}
		} else if(sentryGunScript)
		{
			price = sentryGunScript.GetUpgradePrice();
			if(Cash() >= price)
			{
				AddCash(-price);
				sentryGunScript.Upgrade();
				PlayUpgrade();
			}
		}
	}

	/// <summary>
	/// Adds the mission's cash to the global Cash total, keeps the highest cash seen for this
	/// mission, and writes the save.
	/// </summary>
	public void Victory()
	{
		SaveWrapper.SetInt("Cash", SaveWrapper.GetInt("Cash") + cash);
		int index = MissionManager.mIndexD;
		if(!SaveWrapper.HasKey("Mission" + index))
			SaveWrapper.SetInt("Mission" + index, cash);
		else if(cash > SaveWrapper.GetInt("Mission" + index))
			SaveWrapper.SetInt("Mission" + index, cash);
		SaveWrapper.Save();
	}
	
	public GameObject [] timeItems;
	
	RewardManager ammoBox;
	public TextMesh UI_TeamSizeText;
	public TextMesh UI_Text;
	public TextMesh UI_InfoText;
	public GameObject UI_InfoText_darken;
	
	public TextMesh soldierText;
	public TextMesh soldierTextData;
	public GameObject UI;
	public GameObject spawnMenu;
	public GameObject spawnMenuButtons;
	public GameObject soldierMenu;
	public GameObject sideMenu;
	public GameObject sellButton;
	public GameObject healButton;
	public GameObject healButtonText;
	public GameObject scripts;
	public GameObject ammoBoxButton;
	public GameObject upgradeSpotButton;
	public GameObject upgradeSpot2Button;
	public GameObject upgradeSpot3Button;
	public GameObject upgradeSpotProtectButton;
	public GameObject moveSpotButton;
	public GameObject airstrikeButton;
	public GameObject droneButton;
	
	int spotUpgradePrice = 500;
	int spotUpgrade2Price = 1500;
	int spotUpgrade3Price = 3000;
	int spotUpgradeProtectPrice = 1000;
	int moveSpotPrice = 1000;
	
	public bool moveSpotAvailable = false;
	
	int ammoBoxPrice = 200;
	
	bool clickedManageUnityPrivacy = false;
	bool fetchPrivacyStatus = false;
	
	
	public GameObject activateShieldLabel;
	public GameObject activateShieldButton;
	public GameObject activateShieldButtonDisabled;
	public GameObject activatedShieldText;
	bool shieldIsActive = false;
	public TextMesh shieldCountText;

	public GameObject activateAnyUnitButton;
	public GameObject activateAnyUnitButtonDisabledOff;
	public GameObject activateAnyUnitButtonDisabled0;
	bool anyUnitIsActive = false;
	public TextMesh activateAnyUnitText;
	public TextMesh anyUnitCountText;

	bool [] sButtonAvailable;
	
	/// <summary>
	/// While the tutorial runs, cash is topped up to 100 every scaled second, so the player can
	/// always recruit.
	/// </summary>
	public IEnumerator TutorialMoney()
	{
		while(tutorialStep > 0)
		{
			yield return new WaitForSeconds(1);
			if(GetCash() < 100)
				AddCash(100 - GetCash());
		}
	}
	
	/// <summary>
	/// Runs the tutorial as a sequence of waits. Steps 2, 9 and 3 repeat until the first recruit; 5
	/// waits for a selection; 6 waits for the soldier to move; 8 waits for another spot to be
	/// chosen; and 8, 9 and 10 repeat until a second member exists. The sequence ends at 0, which
	/// restores the recruit buttons.
	/// </summary>
	public IEnumerator StartTutorial()
	{
		int goodTime = 2;
		yield return new WaitForSeconds(1);
		while(locked) yield return null;
		
		tutorialStep = 1;
		ActivateRectruitButtons();
		StartCoroutine(TutorialMoney());
		Print();
		
		grenadeTutorialText.SetActive(true);
		
		yield return new WaitForSeconds(4);
		
		while(Count() < 1)
		{
			if(!activeSpot) tutorialStep = 2;
			else
			if(!spawnMenuButtons.activeInHierarchy) tutorialStep = 9;
			else tutorialStep = 3;

			Print();
			yield return new WaitForSeconds(0.5f);
		}

		
		tutorialStep = 4;
		Print();
		yield return new WaitForSeconds(goodTime);
		tutorialStep = 5;
		Print();
		
		while(!activeMember) yield return new WaitForSeconds(0.5f);
		tutorialStep = 6;
		Print();
		
		Vector3 soldierPos = activeMember.transform.position;
		while((soldierPos - activeMember.transform.position).sqrMagnitude < 4) yield return new WaitForSeconds(0.5f);
		tutorialStep = 7;
		Print();
		yield return new WaitForSeconds(goodTime);
		tutorialStep = 8;
		Print();

		while(activeSpot == ((Soldier)activeMember.GetComponent(typeof(Soldier))).spot) yield return new WaitForSeconds(0.5f);

		while(Count() < 2)
		{
			if(activeSpot == ((Soldier)activeMember.GetComponent(typeof(Soldier))).spot) tutorialStep = 8;
			else
			if(!spawnMenuButtons.activeInHierarchy) tutorialStep = 9;
			else tutorialStep = 10;

			Print();
			yield return new WaitForSeconds(0.5f);
		}
		
		
		tutorialStep = 11;
		Print();
		yield return new WaitForSeconds(goodTime);
		tutorialStep = 12;
		Print();
		yield return new WaitForSeconds(goodTime * 2);
		
		tutorialStep = 0;
		ActivateRectruitButtons();
	}

	/// <summary>
	/// Accepts the point only if the soldier's NavMesh agent finds a complete path whose last
	/// corner lies within about 0.32 units of it horizontally, since the squared distance must be
	/// under 0.1. On success, that corner is stored in moveSpotPoint for CommandGrenade.
	/// </summary>
	public bool IsPointAvailable(Soldier s, Vector3 pos)
	{
		if(!s.GetAgent()) return false;
		UnityEngine.AI.NavMeshPath path = new UnityEngine.AI.NavMeshPath();
		
		s.GetAgent().CalculatePath(pos, path);
		if(path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
		{
			Vector3 p = path.corners[(path.corners.Length)-1];
			p.y = 0; pos.y = 0;
			if((p - pos).sqrMagnitude < 0.1f) 
			{
				moveSpotPoint = path.corners[(path.corners.Length)-1];
				return true;
			} else {
				return false;
			}
		}
		return false; 
	}
	
	Vector3 moveSpotPoint;
	
	/// <summary>
	/// The nearest soldier's agent tests whether the point is reachable. The point is rejected if
	/// it lies within 2 units of any existing spot. Each outcome sets the message Print shows,
	/// except when there is no soldier, which returns false silently.
	/// </summary>
	public bool CheckSlotPlacement(Vector3 pos)
	{
		GameObject go = GetNearestMemeber(pos);
		if(!go) return false;
		
		Soldier s = (Soldier) go.GetComponent(typeof(Soldier));
		if(!s) return false;
		
		if(!IsPointAvailable(s, pos))
		{
			moveSpotResultText = Trl.Get("tMoveSpotErrorWrongPlace");
			return false;
		}
		GameObject [] spots = GameObject.FindGameObjectsWithTag("Spot");
		for(int i = 0; i < spots.Length; i++)
		{
			if((spots[i].transform.position - pos).sqrMagnitude < 4) 
			{
				moveSpotResultText = Trl.Get("tMoveSpotErrorTooClose");
				return false;
			}
		}
		
		moveSpotResultText = "";
		
		return true;
	}

	/// <summary>
	/// Only a banner that reports IsReady pays out. Its Off coroutine starts, and its reward is
	/// added at once.
	/// </summary>
	public IEnumerator ProcessBanner(GameObject go)
	{
		ActiveBanner banner = (ActiveBanner) go.GetComponent(typeof(ActiveBanner));
		if(!banner) yield break;
		if(!banner.IsReady()) yield break;
		
		StartCoroutine(banner.Off());
		
		int reward = banner.GetReward();
		
		AddCash(reward);
		yield return new WaitForSeconds(3);
	}

    float timeScale = 1;
    /// <summary>
    /// timeScaleI is an index into the speed table in UpdateTimeScale, where 2 means normal speed.
    /// Unlock keys raise the upper limit from 4 to 5 or 6.
    /// </summary>
    int timeScaleI = 2;
    int maxTimeScaleI = 4;
    
    /// <summary>
    /// Works only on platforms with a keyboard and only when no window is open. Edge scrolling,
    /// enabled by setting 8, triggers within 1 to 2 pixels of the screen edge, and scroll keys
    /// override it. Movement is per frame, not scaled by delta time.
    /// </summary>
    public void ProcessMouseScroll()
    {
		if(!Platform.keyboardAvailable) return;
		if(IsAnyWindowActive()) return;
		
		float hSpeed = 0;
		float vSpeed = 0;
		float scrollSpeed = TeamManager.scrollMinSpeed + MUI_data.GetFloat(8) * (TeamManager.scrollMaxSpeed - TeamManager.scrollMinSpeed);
		if(MUI_data.Get(8))
		{
			if(Input.mousePosition.x <= 1) hSpeed = -1;
			else if(Input.mousePosition.x >= Screen.width-2) hSpeed = 1;
			if(Input.mousePosition.y <= 1) vSpeed = -1;
			else if(Input.mousePosition.y >= Screen.height-2) vSpeed = 1;
		}
		if(KeyboardShortcuts.GetKey(KbdShortcut.ScrollLeft)) hSpeed = -1;
		else if(KeyboardShortcuts.GetKey(KbdShortcut.ScrollRight)) hSpeed = 1;
		
		if(KeyboardShortcuts.GetKey(KbdShortcut.ScrollUp)) vSpeed = 1;
		else if(KeyboardShortcuts.GetKey(KbdShortcut.ScrollDown)) vSpeed = -1;
		
		if(hSpeed != 0 || vSpeed != 0)
		{
			// The camera rig's axes are rotated relative to the screen, so vertical input moves
			// along world x with a negated sign and horizontal input moves along z.
			transform.position += new Vector3(
				-vSpeed * scrollSpeed,
				0,
				hSpeed * scrollSpeed
			);
			ClampCamera();
		}
    }

	
	public void ChangeTimeScale(int i)
	{
		timeScaleI += i;
		UpdateTimeScale();
		Print();
	}
	
	public void SetTime(int i)
	{
		// Index 4 is remapped to the highest unlocked speed.
		if(i == 4) i = maxTimeScaleI;
		timeScaleI = i;
		UpdateTimeScale();
	}
	
	public void TimePause()
	{
		timeScaleI = 0;
		UpdateTimeScale();
		Print();
	}
	
	public void TimePlay()
	{
		timeScaleI = 2;
		UpdateTimeScale();
		Print();
	}
	    
    public void ResetTimeScale()
    {
        timeScaleI = 2;
        UpdateTimeScale();
    }

	/// <summary>
	/// The index is clamped to 0 through maxTimeScaleI and mapped to speeds 0, .5, 1, 2, 3, 4 and
	/// 5. The frame marker moves to the matching time item, capped at the last item. For example,
	/// with index 6 and five items, the marker sits on item 4.
	/// </summary>
	public void UpdateTimeScale()
	{
	    Debug.Log("UpdateTimeScale() ");
		timeScaleI = Mathf.Clamp(timeScaleI, 0, maxTimeScaleI);
		int i = 0;
		switch(timeScaleI)
		{
			case(0): timeScale = 0; i = 0; break;
			case(1): timeScale = 0.5f; i = 1; break;
			case(3): timeScale = 2; i = 3; break;
			case(4): timeScale = 3; i = 4; break;
			case(5): timeScale = 4; i = 5; break;
			case(6): timeScale = 5; i = 6; break;
			case(2): timeScale = 1; i = 2; break;
			default: timeScaleI = 2; timeScale = 1; i = 2; break;
		}
		Time.timeScale = timeScale;
		if(timeFrame)
		{
			if(i >= timeItems.Length) i = timeItems.Length-1;
			timeFrame.transform.position = timeItems[i].transform.position;
		}
	}
	
	public bool bShowInfo = true;
	
	public void SwitchInfo()
	{
		bShowInfo = !bShowInfo;
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		bool showInfoText = false;
		if(activeMember) showInfoText = true;
		
		soldierText.gameObject.SetActive(showInfoText);
		if(bShowInfo) sideMenu.SetActive(true);
		else 
		{
			sideMenu.SetActive(false);
		}
	}

	public GameObject airstrikeBomb;

	/// <summary>
	/// Only Time.timeScale changes here. The chosen speed stays in timeScale, so RestoreTime
	/// returns to it.
	/// </summary>
	public void StopTime()
	{
		Time.timeScale = 0;
		Print();
	} 

	
	public void RestoreTime()
	{
		Time.timeScale = timeScale;
		Print();
	} 
	
	public GameObject timeFrame;
	
	/// <summary>
	/// Time is restored only if the spawn menu is closed, because the spawn menu also pauses the
	/// game and must stay paused.
	/// </summary>
	public void CloseConfirmWindow()
	{
		if(!spawnMenuButtons.activeSelf) RestoreTime();
		confirmWindow.SetActive(false);
	}
	
	public GameObject [] settingsWindows;
	public GameObject keyboardCustomizationWindow;
	
	public GameObject confirmWindow;
	public string confirmAction = "";

	/// <summary>
	/// Affordability includes the debet allowance, while GetCash returns the raw amount.
	/// </summary>
	public int Cash()
	{
		return cash + debet;
	}

	public bool CanOperateBulldozer()
	{
		return SaveWrapper.HasKey("Upgrade111");
	}

	public bool CanOperateAPC()
	{
		return SaveWrapper.HasKey("Upgrade140");
	}

	public int APCPrice()
	{
		if(SaveWrapper.HasKey("Upgrade142")) return 1500;
		if(SaveWrapper.HasKey("Upgrade141")) return 1800;
		if(SaveWrapper.HasKey("Upgrade140")) return 2000;
		return 2000;
	}
	
	public int BulldozerPrice()
	{
		if(SaveWrapper.HasKey("Upgrade113")) return 1000;
		if(SaveWrapper.HasKey("Upgrade112")) return 1500;
		if(SaveWrapper.HasKey("Upgrade111")) return 2000;
		// Without any bulldozer unlock the price is 100000. CastRay refuses bulldozer taps in that
		// case anyway.
		return 100000;
	}
	
	/// <summary>
	/// Acts on the bulldozer stored by the last CastRay and charges without checking cash again.
	/// </summary>
	public void ActivateBulldozer()
	{
		if(!bulldozer) return;
		bulldozer.ActivateBulldozer();
		AddCash(-BulldozerPrice());
	}

	public void ActivateAPC()
	{
		if(!apc) return;		
		apc.ActivateAPC();
		AddCash(-APCPrice());
	}
	
	/// <summary>
	/// During the tutorial some actions are ignored. An action "sN" stands for setup entry N-1, so
	/// "s3" means index 2, and it is checked against its price. The other actions have their own
	/// cash checks, and each failure plays the no-cash sound. If setting 6 is on, or the action is
	/// an abort, a dialog with details opens and pauses time; otherwise the action runs at once.
	/// </summary>
	public void StartConfirmWindow(string act)
	{
		if(tutorialStep > 0)
			if(act == "tUpgradeAcc" || act == "tUpgradeSpot" || act == "tUpgradeSpot2" || act == "tUpgradeSpotProtect" || act == "tAmmoBoxQuestion" || act == "tSellSoldier") return;
		
		int cSoldierIndex = -1;
		for(int i = 0; i < setupSoldier.Length; i++)
		{
			if(act == "s" + (i+1))
			{
				if(Cash() < setupSoldier[i].price)
				{
					SFXPlay(sfxNoCash);
					return;
				}
				cSoldierIndex = i;
				break;
			}
		}
		
	  	switch (act)
		{
		    case "tAbortMission":
				spawnMenuButtons.SetActive(false);
		    break;
			case "tBulldozerQuestion":
				if(Cash() < BulldozerPrice())
				{
					SFXPlay(sfxNoCash);
					return;
				}				
			break;
			case "tAPCQuestion":
				if(Cash() < APCPrice())
				{
					SFXPlay(sfxNoCash);
					return;
				}				
			break;
			case "tUpgradeAcc":
				if(!HaveCashForUpgrade())
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
			case "tBuyDrone":
				if(Cash() < dronePrice)
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
			case "tAmmoBoxQuestion":
				if(RewardManager.alive) return;
				if(Cash() < ammoBoxPrice)
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
			case "tUpgradeSpotProtect":
				if(Cash() < spotUpgradeProtectPrice)
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
			case "tUpgradeSpot":
				if(Cash() < spotUpgradePrice)
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
			case "tUpgradeSpot2":
				if(Cash() < spotUpgrade2Price)
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
			case "tUpgradeSpot3":
				if(Cash() < spotUpgrade3Price)
				{
					SFXPlay(sfxNoCash);
					return;
				}
			break;
		}
		
		confirmAction = act;

		if(MUI_data.Get(6) || act == "tAbortMission")
		{
		confirmWindow.SetActive(true);

		if(cSoldierIndex >= 0)
		{
			if(setupSoldier[cSoldierIndex].decoy)
			{
				string ret = Trl.Get("tBuyDecoy");
				ret += "\n" + Trl.Get("tHP") + " " + setupSoldier[cSoldierIndex].GetHP();
				ret += "\n\n" + Trl.Get("tCost") + ": " + Format.Cash(setupSoldier[cSoldierIndex].price);
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
			} else
			if(setupSoldier[cSoldierIndex].commander != CommanderType.none)
			{
				// Commander text keys are numbered from the setup index minus 23, so index 24
				// reads "tuCommander1Short". Hero keys subtract 27.
				string ret = Trl.Get("tuCommander" + (cSoldierIndex - 23) + "Short");
				ret += "\n\n" + Trl.Get("tCost") + ": " + Format.Cash(setupSoldier[cSoldierIndex].price);
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
			} else
			if(setupSoldier[cSoldierIndex].hero)
			{
				string ret = Trl.Get("tuHero" + (cSoldierIndex - 27) + "Short");
				ret += "\n\n" + Trl.Get("tCost") + ": " + Format.Cash(setupSoldier[cSoldierIndex].price);
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
			} else
			{
				if(!setupSoldier[cSoldierIndex].sentryGun)
				{
					Gun g = (Gun) setupSoldier[cSoldierIndex].gun.GetComponent(typeof(Gun));
					
					string ret = Trl.Get("tBuySoldier");
				
					ret += " " + Trl.Get(setupSoldier[cSoldierIndex].myName);
					ret += "\n\n" + Trl.Get("tHP") + " " + setupSoldier[cSoldierIndex].GetHP();
					
					// The displayed range depends on the weapon kind: chainsaws use the global
					// chainsaw range, melee weapons their raw range, and all others their range
					// plus Gun.RangeAdd.
					int range;
					if(g.chainsaw) range = (int)Gun.RangeChainsaw();
					else
					if(g.melee) range = (int)g.range;
					else range = (int)(g.range + Gun.RangeAdd());

					ret += "     " + Trl.Get("tRange") + " " + range + "m";
					
					// Damage is shown as an absolute value. With accuracy below 1 a range is
					// shown, for example damage 20, accuracy .5 and multiplier 1 give "10 - 20". A
					// negative damage also adds the double-cash line.
					int dam = (int)System.Math.Abs(g.damage * Gun.DamMul());
					if(g.accuracy < 1) 
					{
						int minDam = (int)System.Math.Abs(g.damage * g.accuracy * Gun.DamMul());
						ret += "\n" + Trl.Get("tDamage") + " " + minDam + " - " + dam;
					} else
					{
						if(g.napalm) ret += "\n" + Trl.Get("tDamage") + " " + dam + "/s";
						else ret += "\n" + Trl.Get("tDamage") + " " + dam;
					}
					
					// Shots per minute are 60 divided by the delay between shots, so a delay of
					// 0.5 shows 120/min.
					int ratio = (int)(60 / g.delay);
					ret += "     " + Trl.Get("tRatio") + " " + ratio + "/min";
					
					if(setupSoldier[cSoldierIndex].birdHunter || setupSoldier[cSoldierIndex].immuneToThrowers || g.damage < 0) ret += "\n";
					
					if(setupSoldier[cSoldierIndex].birdHunter)
						ret += "\n" + Trl.Get("tHuntBirds");
						
					if(setupSoldier[cSoldierIndex].immuneToThrowers)
						ret += "\n" + Trl.Get("tImmuneToThrowers");
						
					if(g.damage < 0) ret += "\n" + Trl.Get("t2xCash");
					
					ret += "\n\n" + Trl.Get("tCost") + ": " + Format.Cash(setupSoldier[cSoldierIndex].price);
					
					((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
				} else
				{
					SentryGun sg = (SentryGun) setupSoldier[cSoldierIndex].sentryGunPrefab.GetComponent(typeof(SentryGun));
					Gun g = (Gun) sg.gun.GetComponent(typeof(Gun));
					
					string ret = Trl.Get("tBuyTurret");
				
					ret += " " + Trl.Get(sg.myName);
					
					int range = (int)(g.range + Gun.RangeAdd());

					ret += "\n" + Trl.Get("tRange") + " " + range + "m";
					
					int dam = (int)System.Math.Abs(g.damage * Gun.DamMul());
					if(!sg.flamethrower && !sg.tesla)
					{
					// For turrets that are neither flamethrowers nor tesla guns, Upgrade39 doubles
					// the shown damage, or else Upgrade86 multiplies it by 1.5 and truncates.
					if(SaveWrapper.HasKey("Upgrade39")) dam = dam * 2; else
					if(SaveWrapper.HasKey("Upgrade86")) dam = (int)(dam * 1.5f);
					}
					ret += "\n" + Trl.Get("tDamage") + " " + dam;
					if(sg.flamethrower) ret += "/s";
					
					int ratio = (int)(60 / g.delay);
					ret += "\n" + Trl.Get("tRatio") + " " + ratio + "/min";
					
					if(cSoldierIndex == 15) ret += "\n" + Trl.Get("tDontShootToDogs");
					else ret += "\n" + Trl.Get("tDontShootToCrawlersAndDogs");
					
					ret += "\n\n" + Trl.Get("tCost") + ": " + Format.Cash(GetSentryGunPrice(cSoldierIndex));
					
					((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
				}
			}
		} else if(act == "tBuyDrone")
		{
				string ret = Trl.Get("tBuyDrone");
				ret += "\n\n" + Trl.Get("tCost") + ": " + Format.Cash(dronePrice);
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
		} else if(act == "tUpgradeAcc")
		{
			if(soldierScript)
			{
				// Shows the current and next-level multipliers as percentages. The fire rate is
				// shown as 2 minus its multiplier, so a multiplier of .9 reads 110%.
				int lvl = soldierScript.level;
				
				int hp1 = (int)(100 * Soldier.GetHPMul(lvl));
				int hp2 = (int)(100 * Soldier.GetHPMul(lvl + 1));
				int dmg1 = (int)(100 * Soldier.GetDamageMul(lvl));
				int dmg2 = (int)(100 * Soldier.GetDamageMul(lvl + 1));
				int ratio1 = (int)(100 * (2 - Soldier.GetRatioMul(lvl)));
				int ratio2 = (int)(100 * (2 - Soldier.GetRatioMul(lvl + 1)));
				
				string ret = Trl.Get(act);
				
				ret += "\n" + Trl.Get("tHP") + " " + hp1 + "%  ->  " + hp2 + "%";
				ret += "\n" + Trl.Get("tDamage") + " " + dmg1 + "%  ->  " + dmg2 + "%";
				ret += "\n" + Trl.Get("tRatio") + " " + ratio1 + "%  ->  " + ratio2 + "%";
				
				// A price multiplier below 100 adds a discount line, for example a multiplier of
				// 80 shows "- 20% =" between the full and the reduced price.
				if(soldierScript.GetUpgradePriceMul() < 100)
				{
					int perc = 100 - soldierScript.GetUpgradePriceMul();
					ret += "\n" + Trl.Get("tCost") + ": " + Format.Cash(soldierScript.GetUpgradeFullPrice()) + " - " + perc + "% = " + Format.Cash(soldierScript.GetUpgradePrice());
				} else
					ret += "\n" + Trl.Get("tCost") + ": " + Format.Cash(soldierScript.GetUpgradePrice());
				
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
			} else
			{
				if(sentryGunScript)
				{
					string ret = Trl.Get("tSentryGunAutoAimQuestion");
					ret += "\n" + Trl.Get("tCost") + ": " + Format.Cash(sentryGunScript.GetUpgradePrice());
					((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = ret;
				}
			}
		}
		else if(act == "tUpgradeSpot2" || act == "tUpgradeSpot3")
			((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get("tUpgradeSpot");
		else if(act == "tBulldozerQuestion")
			((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get(act) + "\n" + Trl.Get("tCost") + ": " + Format.Cash(BulldozerPrice());
		else if(act == "tAPCQuestion")
			((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get(act) + "\n" + Trl.Get("tCost") + ": " + Format.Cash(APCPrice());
		else if(act == "tSellSoldier")
		{
			// With nothing selected, the dialog already opened above is closed again, and the
			// method returns before time is stopped.
			if(!activeMember)
			{
				confirmWindow.SetActive(false);
				return;
			}
			
			if(soldierScript && soldierScript.IsDecoy())
			{
				sellPrice = 0;
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get("tSellDecoy");
			} else if(soldierScript)
			{
				sellPrice = soldierScript.GetSellPrice();
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get(act) + "  " + Format.Cash(sellPrice);
			} else if(activeMember.GetComponent(typeof(SentryGun)))
			{
				sellPrice = ((SentryGun) activeMember.GetComponent(typeof(SentryGun))).GetSellPrice();
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get("tSellSentryGun") + "  " + Format.Cash(sellPrice);
			}
			else
			{
				sellPrice = 0;
				((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get(act);
			}
		}	
		else ((TextMesh) confirmWindow.GetComponent(typeof(TextMesh))).text = Trl.Get(act);
		// The pause lasts until ProcessConfirmAction or CloseConfirmWindow restores time.
		StopTime();
		} else ButtonYes();
	}
	
	
	/// <summary>
	/// Charges for the crate and hides its button, then checks again two frames later and shows the
	/// button once more only if no reward box is alive.
	/// </summary>
	public IEnumerator SpawnAmmoBox()
	{
		AddCash(-ammoBoxPrice);
		ammoBoxButton.SetActive(false);

		yield return null;
		yield return null;

		if(!RewardManager.alive) 
			ammoBoxButton.SetActive(true);
	}

	
	/// <summary>
	/// Closes the dialog and restores time. A unit purchase spawns on activeSpot and returns early.
	/// If the any-unit token was active and the unit bought was a locked one, the token is used up
	/// and the buttons are rebuilt. The other actions are dispatched by name, and spot upgrades
	/// resend SetSpot so the occupant picks up the spot's new state.
	/// </summary>
	public void ProcessConfirmAction()
	{
		confirmWindow.SetActive(false);
		RestoreTime();
		
		for(int i = 0; i < setupSoldier.Length; i++)
		{
			if(confirmAction == "s" + (i+1))
			{
				if(!setupSoldier[i].sentryGun)
					SpawnSoldier(i, activeSpot.transform.position, false, 0);
				else SpawnSentryGun(i, activeSpot.transform.position, false, 0);

				confirmAction = "";

				if(anyUnitIsActive && sButtonAvailable != null && i < sButtonAvailable.Length && !sButtonAvailable[i])
				{
					anyUnitIsActive = false;
					ActivateRectruitButtons();
					UpdateAnyUnitUI();
				}

				return;
			}
		}
		
		switch (confirmAction)
		{
			case "tBulldozerQuestion":
				ActivateBulldozer();
			break;
			case "tAPCQuestion":
				ActivateAPC();
			break;
			case "tSellSoldier":
				SellSoldier();
			break;
		    case "tUpgradeAcc":
				Upgrade();
		    break;
		    case "tAbortMission":
				scripts.SendMessage("EndGame");
		    break;
			case "tAmmoBoxQuestion":
				// The crate is charged only if SpawnBox reports that a box was placed.
				if(ammoBox.SpawnBox(activeSpot))
					StartCoroutine(SpawnAmmoBox());
			break;
			case "tBuyDrone":
				SpawnDrone(false);
			break;
			case "tUpgradeSpotProtect":
				activeSpot.SendMessage("Protect");
				AddCash(-spotUpgradeProtectPrice);
				upgradeSpotProtectButton.SetActive(false);
				GameObject memberOnSpot = GetSoldierOnSpot(activeSpot);
				if(memberOnSpot)
					memberOnSpot.SendMessage("SetSpot", activeSpot);
			break;
			case "tUpgradeSpot":
				activeSpot.SendMessage("Upgrade");
				AddCash(-spotUpgradePrice);
				upgradeSpotButton.SetActive(false);
				if(spotUpgradeLevel > 1)
					upgradeSpot2Button.SetActive(true);
				
				memberOnSpot = GetSoldierOnSpot(activeSpot);
				if(memberOnSpot)
					memberOnSpot.SendMessage("SetSpot", activeSpot);
			break;
			case "tUpgradeSpot2":
				activeSpot.SendMessage("Upgrade");
				AddCash(-spotUpgrade2Price);
				upgradeSpot2Button.SetActive(false);
				if(spotUpgradeLevel > 2)
					upgradeSpot3Button.SetActive(true);
				memberOnSpot = GetSoldierOnSpot(activeSpot);
				if(memberOnSpot)
					memberOnSpot.SendMessage("SetSpot", activeSpot);
			break;
			case "tUpgradeSpot3":
				activeSpot.SendMessage("Upgrade");
				AddCash(-spotUpgrade3Price);
				upgradeSpot3Button.SetActive(false);
				memberOnSpot = GetSoldierOnSpot(activeSpot);
				if(memberOnSpot)
					memberOnSpot.SendMessage("SetSpot", activeSpot);
			break;
		}
		confirmAction = "";
	}

	// A pinch in progress (PinchZoom) holds taps and drags back, as MUI_Input.zoom does.
	public void StartZoom() { MUI_Input.zoom = true; mouseDown = false; }
	public void EndZoom() { MUI_Input.zoom = false; }

	/// <summary>
	/// Clamps the height to 8 to 20 and sets the camera's y directly. Update then keeps easing y
	/// toward the same value.
	/// </summary>
	public void Zoom(float a)
	{
		zoom = Mathf.Clamp(zoom+a, 8, 20);
		
		Vector3 v = pCamera.position; v.y = zoom; pCamera.position = v;
		ClampCamera();
	}
	
	GameObject activeSpot;
	
	public void HealMember()
	{
		if(!soldierScript) return;
		if(Cash() < soldierScript.GetHealPrice()) return;
		
		AddCash(-soldierScript.GetHealPrice());
		soldierScript.Heal();
		PlayMedic();
	}

	/// <summary>
	/// Opening the recruit buttons pauses the game, and closing them restores the chosen speed.
	/// </summary>
	public void OpenCloseSpawnMenuButtons()
	{
		if(spawnMenuButtons.activeSelf) {RestoreTime(); spawnMenuButtons.SetActive(false);}
		else {StopTime(); ShowSpawnMenu(); Print();}
	}

	public void ExitGame()
	{
		StartConfirmWindow("tAbortMission");
	}
	
	public void UpgradeMember()
	{
		StartConfirmWindow("tUpgradeAcc");
	}
	
	/// <summary>
	/// This only arms mode 10. DoAirstrake charges when a valid target is tapped.
	/// </summary>
	public void StartAirstrike()
	{
		if(Cash() >= airstrikePrice && tutorialStep < 1)
			GrenadeOn(10);
	}
	
	/// <summary>
	/// This only arms mode 100. CommandGrenade charges after CheckSlotPlacement accepts the tapped
	/// point.
	/// </summary>
	public void MoveSpot()
	{
		if(Cash() >= moveSpotPrice)
		{
			GrenadeOn(100);
			moveSpotResultText = "";
		}
	}
	
	public void SellMember()
	{
		StartConfirmWindow("tSellSoldier");
	}
	
	public void ButtonYes()
	{
		ProcessConfirmAction();
	}
	
	public void ButtonNo()
	{
		CloseConfirmWindow();
	}
	
	public void BuyDrone()
	{
		StartConfirmWindow("tBuyDrone");
	}
	
	public void ProcessButton(GameObject button)
	{
		if(button.name == "Center") CenterCameraOnSoldier();
	}

	public void SaveSettings() => MUI_data.Save();

	/// <summary>
	/// i is the 1-based button number, matching the "sN" actions that StartConfirmWindow and
	/// ProcessConfirmAction decode.
	/// </summary>
	public void SpawnMember (int i)
	{	
		StartConfirmWindow("s" + i);
	}
	
	public void BuyAmmo()
	{
		spawnMenuButtons.SetActive(false);
		StartConfirmWindow("tAmmoBoxQuestion");
	}

	public void SlotP()
	{
		spawnMenuButtons.SetActive(false);
		StartConfirmWindow("tUpgradeSpotProtect");
	}
	
	public void SlotU1()
	{
		spawnMenuButtons.SetActive(false);
		StartConfirmWindow("tUpgradeSpot");
	}

	public void SlotU2()
	{
		spawnMenuButtons.SetActive(false);
		StartConfirmWindow("tUpgradeSpot2");
	}
	
	public void SlotU3()
	{
		spawnMenuButtons.SetActive(false);
		StartConfirmWindow("tUpgradeSpot3");
	}
	
	public void CenterCameraOnSoldier()
	{
		if(activeMember)
		{
			// The rig is placed 6 units behind the soldier on x and level with it on z, then
			// clamped to the map bounds.
			Vector3 v = transform.position; v.x = activeMember.transform.position.x+6; transform.position = v;
			v = transform.position; v.z = activeMember.transform.position.z; transform.position = v;
			ClampCamera();
		}
	}

	public void CommandMove(Vector3 t)
	{
		if(activeMember)
		{
			PlayYes();
			activeMember.SendMessage("SetTarget", t);
		}
	}
	
	/// <summary>
	/// Rejects any target within 2.5 units of an alive non-decoy soldier, a squared distance of
	/// 6.25. A thrown grenade is also rejected beyond 20 units from the selected unit. Turrets and
	/// decoys are ignored.
	/// </summary>
	public bool CheckGrenadeRanges(Vector3 t, bool airstrike)
	{
		for(int i = 0; i < member.Length; i++) 
			if(aliveMember[i] && member[i].GetComponent(typeof(Soldier)) && !((Soldier) member[i].GetComponent(typeof(Soldier))).IsDecoy())
			{
				float dist = (t - member[i].transform.position).sqrMagnitude;
				if(dist < gRangeMin * gRangeMin) return false;
				if(!airstrike && member[i] == activeMember && dist > gRangeMax * gRangeMax) return false;
			}

		return true;
	}

	/// <summary>
	/// Charges, plays the airstrike sound, then launches 15 bombs from 70 units toward -x of the
	/// target. Each bomb is aimed at a random point within 5 units on x and z, with 0.2 to 0.6
	/// scaled seconds between launches.
	/// </summary>
	public IEnumerator DoAirstrake(Vector3 t)
	{
		AddCash(-airstrikePrice);
		
		SFXPlay(sfxAirstike);

		for(int i=15; i>0; i--)
		{
		float spread = 5;
		GameObject grenade = (GameObject) Instantiate(airstrikeBomb, t + new Vector3(-70, 0, 0), Quaternion.identity);
		grenade.SendMessage("SetTarget", t + new Vector3(Random.Range(-spread, spread), 0, Random.Range(-spread, spread)));
		grenade.SendMessage("SetMonsterScript", (MonsterScript) gameObject.GetComponent(typeof(MonsterScript)));
		yield return new WaitForSeconds(Random.Range(0.2f, 0.6f));
		}
	}
	
	/// <summary>
	/// The mode is cleared before acting. Move-spot charges and moves the spot to the stored path
	/// corner, raised 0.2 on y. If the point is rejected, the mode is re-armed so the error message
	/// stays visible. An airstrike needs only the minimum distance, while grenades need a selected
	/// unit and both distance limits.
	/// </summary>
	public void CommandGrenade(Vector3 t)
	{
		int gType = grenade;
		GrenadeOff();
		
		if(gType == 100)
		{
			if(CheckSlotPlacement(t))
			{
				AddCash(-moveSpotPrice);
				((Spot) activeSpot.GetComponent(typeof(Spot))).Move(moveSpotPoint + (Vector3)(Vector2.up * .2f));
				spotSelect.transform.position = activeSpot.transform.position;
			} else GrenadeOn(100);
		} else
		if(gType == 10)
		{
			if(CheckGrenadeRanges(t, true))
				StartCoroutine(DoAirstrake(t));
		}
		else
		if(activeMember)
		{
			if(CheckGrenadeRanges(t, false))
			{
				grenadeTutorialText.SetActive(false);
				PlayGrenade();
				if(gType == 1) activeMember.SendMessage("ThrowGrenade", t);
				if(gType == 3) activeMember.SendMessage("ThrowDynamite", t);
				if(gType == 4) activeMember.SendMessage("ThrowAcidGrenade", t);
				if(gType == 5) activeMember.SendMessage("ThrowFreezeGrenade", t);
				if(gType == 2) activeMember.SendMessage("ThrowMolotov", t);
			}
		}
	}
	
	float dragSpeed = 0.03f;

	/// <summary>
	/// Marks the start of a tap. mouseDrag is cleared so ProcessMouseUp can tell a tap from a drag.
	/// </summary>
	public void ProcessMouseDown()
	{
		mouseDown = true;
		mouseDrag = false;
	}

	public bool IsAnySettingsWindowActive()
	{
		for(int i=0; i<settingsWindows.Length; i++)
        	if(settingsWindows[i].activeSelf) return true;
        
        return false;
	}
	
	public bool IsAnyWindowActive()
	{
		return spawnMenuButtons.activeSelf || confirmWindow.activeSelf || IsAnySettingsWindowActive();
	}

	/// <summary>
	/// Sets mouseDrag so the release is not treated as a tap, then pans against the drag direction,
	/// with axes swapped as in ProcessMouseScroll.
	/// </summary>
	public void ProcessMouseDrag()
	{
		if(IsAnyWindowActive()) return;

		if(MUI_Input.drag)
		{
			mouseDrag = true;

			Vector3 dir = new Vector3(-MUI_Input.vDrag.y, 0, MUI_Input.vDrag.x);
			transform.position -= dragSpeed * dir;
			ClampCamera();
		}
	}

	public void ClampCamera()
	{
		if(boundaries) ClampCameraInternal();
		else MissionManager.ClampCamera(transform, zoom);
	}

	/// <summary>
	/// The pitch follows the height: at the default zoom of 11 it is 50 + 6 * 1.2 = 57.2 degrees.
	/// The rig is placed so the CameraCenter marker lies zoom units ahead along the view. The
	/// marker is then destroyed, so a later call only resets pitch and height.
	/// </summary>
	public void CenterCamera()
	{	
		GameObject center = GameObject.Find("CameraCenter");
		
		float ang = 50 + (zoom-5) * 1.2f;
		Vector3 v = pCamera.localEulerAngles; v.x = ang; pCamera.localEulerAngles = v;
		v = pCamera.position; v.y = zoom; pCamera.position = v;
		
		if(!center) return;
		
		Vector3 cPos = center.transform.position - pCamera.transform.forward * zoom;
		
		v = transform.position; v.x = cPos.x; transform.position = v;
		v = transform.position; v.z = cPos.z; transform.position = v;
		
		Destroy(center);
	}

	/// <summary>
	/// Reads and destroys the two marker objects and sorts their x and z values so min is below
	/// max. If CameraMax is missing, CameraMin has already been destroyed and boundaries stays
	/// false.
	/// </summary>
	public void InitCameraBoundaries()
	{
		GameObject go = GameObject.Find("Data/CameraMin");
		if(!go) return;
		cameraMin = go.transform.position;
		Destroy(go);
		
		go = GameObject.Find("Data/CameraMax");
		if(!go) return;
		cameraMax = go.transform.position;
		Destroy(go);
		
		if(cameraMin.x > cameraMax.x)
		{
			float x = cameraMin.x; cameraMin.x = cameraMax.x; cameraMax.x = x;
		}
		
		if(cameraMin.z > cameraMax.z)
		{
			float z = cameraMin.z; cameraMin.z = cameraMax.z; cameraMax.z = z;
		}
		
		boundaries = true;
	}

	/// <summary>
	/// The allowed overshoot grows as the camera comes down: it is 15 - zoom, and never below 0. At
	/// zoom 11 the margin is 4 on x and 8 on z, and at 15 or above there is no margin.
	/// </summary>
	public void ClampCameraInternal()
	{
		float subc = 15-zoom;
		if(subc < 0) subc = 0;
		
		float x = Mathf.Clamp(transform.position.x, cameraMin.x - subc, cameraMax.x + subc);
		Vector3 v = transform.position; v.x = x; transform.position = v;

		float z = Mathf.Clamp(transform.position.z, cameraMin.z - subc*2, cameraMax.z + subc*2);
		v = transform.position; v.z = z; transform.position = v;
	}

	bool gameStarted = false;
	
	/// <summary>
	/// Returns true for the release of a press that was tracked, and casts the tap ray only when
	/// there was no drag. A false result lets Update fall through to keyboard and edge scrolling.
	/// </summary>
	public bool ProcessMouseUp()
	{
		if(mouseDown) 
		{
			mouseDown = false;
			if(mouseDrag) return true;
			
			CastRay();
			return true;
		}
		return false;
	}

#region Mouse

	/// <summary>
	/// A press counts only when none is in progress. Two or more touches also count as a press.
	/// </summary>
	public bool IsFingerDown() => !mouseDown && (Input.touchCount > 1 || Input.GetMouseButtonDown(0));
	public bool IsFingerMoved() => MUI_Input.drag;
	public bool IsFingerUp() => Input.touchCount <= 0 && !Input.GetMouseButton(0);

#endregion

	/// <summary>
	/// The privacy status fetch runs even while locked, and everything after it waits for the lock
	/// to be released. Keys are read only after gameStarted. Back closes the innermost layer first:
	/// the armed mode, then the dialog, then the recruit menu, and finally it asks to abort unless
	/// a settings window is open. Pointer handling and camera easing run every frame.
	/// </summary>
	public void Update()
	{	
		if(fetchPrivacyStatus)
		{
			fetchPrivacyStatus = false;
			UnityEngine.Analytics.DataPrivacy.FetchOptOutStatus(OnUnityPrivaceOptOutResult);
		}
		
		if(locked) return;

		if(updateMembersNow)
		{
			for(int i = 0; i < member.Length; i++)
			{
				if(member[i]) member[i].SendMessage("UpdateInfo");
			}
			UpdateInfo();
			updateMembersNow = false;
		}

		if(gameStarted)
		{
			if(Input.GetKeyDown(MUI_Input.backKeyCode))
			{
				MUI_Sound.Play(0);
				if(grenade > 0) GrenadeOff(); else
				if(confirmWindow.activeSelf) CloseConfirmWindow(); else
				if(spawnMenuButtons.activeSelf) OpenCloseSpawnMenuButtons(); else
				if(!IsAnySettingsWindowActive())
				ExitGame();
			}
			
			if(!IsAnyWindowActive())
			{
				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.SpeedUp))) ChangeTimeScale(1);
				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.SpeedDown))) ChangeTimeScale(-1);
				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.Pause)))
				{
				    if(timeScaleI == 0) TimePlay(); else TimePause();
				}
				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.ShowHidePanel))) SwitchInfo();

				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.SwitchGrenade)))
				{
					if(activeMember && activeMember.GetComponent(typeof(Soldier)))
					{
					Soldier s = (Soldier) activeMember.GetComponent(typeof(Soldier));
					int ng = grenade;
					
					// Cycles through none, 1, 2 and 3, skipping grenade kinds with no stock. For
					// example, with mode 1 and stocks {2, 0, 1}, kind 2 is skipped and kind 3 is
					// armed. Modes 4 and 5 are not in this cycle.
					for(int i = 0; i < 4; i++)
					{
						ng++;
						if(ng >= 4) ng = 0;
						if(ng == 0 || s.grenades[ng - 1] > 0)
						{
							if(ng == 0) GrenadeOff(); else GrenadeOn(ng);
							break;
						}
					}
					}
				}	

				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.Heal)) && healButton.activeSelf) HealMember();
				
				// The upgrade key acts only when the soldier menu's fourth button is visible,
				// which mirrors what the player can press on screen.
				if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.Upgrade)) 
					&& soldierMenu.GetComponent(typeof(SoldierMenu))
					&& ((SoldierMenu) soldierMenu.GetComponent(typeof(SoldierMenu))).button[3].activeSelf)
					UpgradeMember();
				
			}
			
			if(((!IsAnyWindowActive() && spawnMenu.activeSelf) || spawnMenuButtons.activeSelf) 
				&& Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.SpawnMenu))) OpenCloseSpawnMenuButtons();
			
			if(Input.GetKeyDown(KeyboardShortcuts.GetKeyCode(KbdShortcut.KeyboardHelp)))
			{
				if(keyboardCustomizationWindow.activeSelf)
				{
					keyboardCustomizationWindow.SetActive(false);
				} else if(!IsAnyWindowActive())
				{
					Window_KeyboardCustomization.OnOpeningFromShortcut();
					keyboardCustomizationWindow.SetActive(true);
				}
			}
		}
		
		if(!MUI_Input.zoom)
		{
			if(IsFingerDown()) ProcessMouseDown();
			else if(IsFingerMoved()) ProcessMouseDrag();
			else if(IsFingerUp() && !ProcessMouseUp()) ProcessMouseScroll();
		} else
			Zoom(-MUI_Input.zoomVal);
		
		float ang = 50 + (zoom-5) * 1.2f;
		Vector3 v = pCamera.localEulerAngles; v.x = ang; pCamera.localEulerAngles = v;
		// Height eases toward zoom by a factor of deltaTime * 3, about 5% of the gap per frame at
		// 60 fps. Scaled deltaTime is 0 while paused, so the height then stays where it is.
		v = pCamera.position; v.y = Mathf.Lerp(pCamera.position.y, zoom, Time.deltaTime * 3); pCamera.position = v;
	}

	/// <summary>
	/// Reads the stored shield count each call. Once the shield is active, only the activated label
	/// shows; otherwise the enabled or disabled button shows depending on whether any shields
	/// remain.
	/// </summary>
	public void UpdateShieldUI()
	{
		int shieldCount = SaveWrapper.GetInt("Shield");
		shieldCountText.text = shieldCount + "x";
		
		if(shieldIsActive)
		{
			activateShieldLabel.SetActive(false);
			activateShieldButton.SetActive(false);
			activateShieldButtonDisabled.SetActive(false);
			activatedShieldText.SetActive(true);
		} else {
			activateShieldLabel.SetActive(true);
			activateShieldButton.SetActive(shieldCount > 0);
			activateShieldButtonDisabled.SetActive(shieldCount <= 0);
			activatedShieldText.SetActive(false);
		}
	}

	/// <summary>
	/// Spends one stored shield, counts the change in OtherSaveChanges and writes the save at once.
	/// The active state halves damage in Hit and is carried over through Save and Load.
	/// </summary>
	public void OnActivateShield()
	{
		int shieldCount = SaveWrapper.GetInt("Shield");
		if(shieldCount <= 0) return;
		
		SaveWrapper.SetInt("Shield", shieldCount - 1);
		SaveWrapper.SetInt("OtherSaveChanges", SaveWrapper.GetInt("OtherSaveChanges") + 1);
		SaveWrapper.Save();
		
		shieldIsActive = true;
		
		UpdateShieldUI();
	}

	public bool IsShieldActive() => shieldIsActive;

	/// <summary>
	/// The any-unit option is disabled with an explanation on fixed-soldier missions and during the
	/// tutorial. While active, it shows the selection hint; otherwise the button is enabled only if
	/// tokens remain.
	/// </summary>
	public void UpdateAnyUnitUI()
	{
		int cnt = SaveWrapper.GetInt("AnyUnit");
		anyUnitCountText.text = cnt + "x";
		
		int mSoldier = MissionManager.GetMissionSoldier();
		
		if(mSoldier > -1 || tutorialStep > 0)
		{
			activateAnyUnitButton.SetActive(false);
			activateAnyUnitButtonDisabledOff.SetActive(true);
			activateAnyUnitButtonDisabled0.SetActive(false);
			activateAnyUnitText.text = Trl.Get(tutorialStep > 0 ? "tAnyUnitInfoNotActiveOnTutorial": "tAnyUnitInfoNotActiveOnMission");
		} else if(anyUnitIsActive)
		{
			activateAnyUnitButton.SetActive(false);
			activateAnyUnitButtonDisabledOff.SetActive(true);
			activateAnyUnitButtonDisabled0.SetActive(false);
			activateAnyUnitText.text = Trl.Get("tSelectAnyUnitInfo");
		} else {
			activateAnyUnitButton.SetActive(cnt > 0);
			activateAnyUnitButtonDisabledOff.SetActive(false);
			activateAnyUnitButtonDisabled0.SetActive(cnt <= 0);
			activateAnyUnitText.text = Trl.Get("tActivateAnyUnitInfo");
		}

		if(activateAnyUnitText.gameObject.activeInHierarchy) activateAnyUnitText.gameObject.SendMessage("TextChanged");
	}

	/// <summary>
	/// Spends one any-unit token and saves at once, then rebuilds the recruit buttons so locked
	/// units stay visible through sButtonOffAnyU.
	/// </summary>
	public void OnActivateAnyUnit()
	{
		int cnt = SaveWrapper.GetInt("AnyUnit");
		if(cnt <= 0) return;
		
		SaveWrapper.SetInt("AnyUnit", cnt - 1);
		SaveWrapper.SetInt("OtherSaveChanges", SaveWrapper.GetInt("OtherSaveChanges") + 1);
		SaveWrapper.Save();
		
		anyUnitIsActive = true;
		
		ActivateRectruitButtons();
		UpdateAnyUnitUI();
	}
	
	/// <summary>
	/// Fetches the analytics privacy page and opens it in the browser. The callback then raises
	/// fetchPrivacyStatus, so the next Update requests the opt-out status and logs the result.
	/// </summary>
	public void OnManageUnityPrivacy()
	{
		UnityEngine.Analytics.DataPrivacy.FetchPrivacyUrl(OnUnityPrivacyURLReceived, OnUnityPrivacyFailure);
	}
	
	public void OnUnityPrivacyFailure(string reason)
	{
		Debug.Log("OnUnityPrivacyFailure " + reason);
	}

	public void OnUnityPrivacyURLReceived(string url)
	{
		Debug.Log("OnUnityPrivacyURLReceived " + url);
		Application.OpenURL(url);
		fetchPrivacyStatus = true;
	}
	
	public void OnUnityPrivaceOptOutResult(bool ret)
	{
		Debug.Log("OnUnityPrivaceOptOutResult " + ret);
	}

	public void Main ()
	{
		
	}
}
