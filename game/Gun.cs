/*
 * Holds a weapon's stats and effects. Awake applies upgrade bonuses to damage, range and magazine
 * size, then fills the magazine. Shoot plays the sound, spawns muzzle particles, spends a round
 * and hides missileFake for two seconds. For chainsaws, Shoot boosts a volume and pitch level that
 * Update then decays every frame, spinning the blade and stopping the sound when it fades. The
 * static helpers map owned upgrades to bonuses, with the highest tier checked first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zalmevel;


public class Gun : MonoBehaviour
{
	public string gunName;
	public float delay;
	public float damage;
	public float range;
	public float accuracy;
	public int maxRounds;
	public GameObject fire;
	public GameObject prt;
	public GameObject fire2;
	public float shootDelay;
	public bool chainsaw;
	public bool melee;
	public bool shotgun;
	public bool electro;
	public bool napalm;
	public bool freeze;
	public bool piercing;
	public bool bossFirst;
	public GameObject missileFake;
	public GameObject blade;
	public float hitRange;
	public float myVolume;
	public int rounds;
	private AudioSource audioSrc;
	private float volume;
	private float pitch;
	public Gun()
	{
		gunName = "Pistol";
		delay = 0.9f;
		damage = 50f;
		range = 15f;
		maxRounds = 6;
		myVolume = 1f;
		rounds = 6;
		volume = 1f;
		pitch = 1f;
	}

	/// <summary>
	/// Returns 1 when no tier is owned; owning 51 and 53 gives 1.35, because the higher tier is
	/// tested first.
	/// </summary>
	public static float DamMul()
	{
		float mul = 1f;
		if (UpgradeManager.Has(161))
		{
			mul = 2f;
		}
		else
		{
			if (UpgradeManager.Has(158))
			{
				mul = 1.7f;
			}
			else
			{
				if (UpgradeManager.Has(54))
				{
					mul = 1.5f;
				}
				else
				{
					if (UpgradeManager.Has(53))
					{
						mul = 1.35f;
					}
					else
					{
						if (UpgradeManager.Has(52))
						{
							mul = 1.2f;
						}
						else
						{
							if (UpgradeManager.Has(51))
							{
								mul = 1.1f;
							}
						}
					}
				}
			}
		}
		return mul;
	}

	public static float DamMulFlamethrower()
	{
		float mul = 1f;
		if (UpgradeManager.Has(154))
		{
			mul = 5;
		}
		else
		{
			if (UpgradeManager.Has(153))
			{
				mul = 4;
			}
			else
			{
				if (UpgradeManager.Has(152))
				{
					mul = 3;
				}
				else
				{
					if (UpgradeManager.Has(151))
					{
						mul = 2;
					}
				}
			}
		}
		return mul;
	}

	/// <summary>
	/// Adds 0 to 4 range units by the best owned tier.
	/// </summary>
	public static int RangeAdd()
	{
		int a = 0;
		if (UpgradeManager.Has(64))
		{
			a = 4;
		}
		else
		{
			if (UpgradeManager.Has(63))
			{
				a = 3;
			}
			else
			{
				if (UpgradeManager.Has(62))
				{
					a = 2;
				}
				else
				{
					if (UpgradeManager.Has(61))
					{
						a = 1;
					}
				}
			}
		}
		return a;
	}

	public static float RangeChainsaw()
	{
		return !UpgradeManager.Has(20) ? 2.2f : 3f;
	}

	public virtual void Awake()
	{
		audioSrc = this.GetComponent<AudioSource>();
		if (fire)
		{
			fire.SetActive(false);
		}
		if (audioSrc)
		{
			myVolume = audioSrc.volume;
		}
		damage *= DamMul();
		// A blade fixes range at 4 and a chainsaw uses its upgrade range, while other melee
		// weapons keep their configured range and only ranged guns get RangeAdd.
		if (blade)
		{
			range = 4;
		}
		else
		{
			if (chainsaw)
			{
				range = RangeChainsaw();
			}
			else
			{
				if (!melee)
				{
					range += RangeAdd();
				}
			}
		}
		// Guns with maxRounds at or below zero get no magazine upgrade, and Shoot never spends
		// their rounds; e.g. a 6-round gun with upgrade 226 holds 8.
		if (!(maxRounds <= 0))
		{
			if (UpgradeManager.Has(227))
			{
				maxRounds += 3;
			}
			else
			{
				if (UpgradeManager.Has(226))
				{
					maxRounds += 2;
				}
				else
				{
					if (UpgradeManager.Has(225))
					{
						maxRounds += 1;
					}
				}
			}
		}
		Reload();
	}

	public virtual IEnumerator Shoot()
	{
		if (chainsaw)
		{
			volume = 1.5f;
			pitch = 1.2f;
			if (blade)
			{
				pitch = 1.5f;
			}
			// The sound only starts when not already playing, so repeated chainsaw shots renew the
			// volume and pitch levels without restarting the clip.
			if (audioSrc && !audioSrc.isPlaying)
			{
				audioSrc.volume = MUI_data.GetFloat(1);
				if (MUI_data.Get(1))
				{
					audioSrc.Play();
				}
			}
		}
		else
		{
			if (MUI_data.Get(1) && this.GetComponent<AudioSource>())
			{
				audioSrc.volume = MUI_data.GetFloat(1) * myVolume;
				audioSrc.Play();
			}
		}
		if (fire && prt)
		{
			Instantiate<GameObject>(prt, fire.transform.position, fire.transform.rotation);
			if (fire2)
			{
				Instantiate<GameObject>(prt, fire2.transform.position, fire2.transform.rotation);
			}
		}
		if (!(maxRounds <= 0) && !(rounds <= 0))
		{
			rounds--;
		}
		if (missileFake)
		{
			missileFake.SetActive(false);
		}
		yield return new WaitForSeconds(2f);
		if (missileFake)
		{
			missileFake.SetActive(true);
		}
	}

	public virtual void Reload()
	{
		rounds = maxRounds;
	}

	public virtual void Update()
	{
		if (chainsaw && this.GetComponent<AudioSource>() && audioSrc.isPlaying)
		{
			if (blade)
			{
				Vector3 angles = blade.transform.localEulerAngles;
				// Blade spin speed follows the decaying volume level, at 3000 degrees per second
				// per unit of volume.
				angles.y = blade.transform.localEulerAngles.y - Time.deltaTime * 3000 * volume;
				blade.transform.localEulerAngles = angles;
				volume -= Time.deltaTime * 0.7f;
			}
			else
			{
				// Without a blade, the level falls 1 per second from 1.5, so the sound stops after
				// about 1.4 seconds without another shot.
				volume -= Time.deltaTime;
			}
			if (volume < 0.1f)
			{
				audioSrc.Stop();
			}
			else
			{
				// Pitch falls a quarter per second and is capped at 1, so it is heard at full
				// pitch briefly before dropping.
				pitch -= Time.deltaTime / 4;
				audioSrc.volume = Mathf.Min(1f, volume) * MUI_data.GetFloat(1);
				audioSrc.pitch = Mathf.Min(1f, pitch);
			}
		}
	}
}
