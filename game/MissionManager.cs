using UnityEngine;

/// <summary>
/// The missions: which one is played, at which difficulty, and each mission's figures. A mission is
/// saved under mIndexD = mission + 1000 * difficulty.
/// </summary>
public static class MissionManager
{
	public static int mission;
	public static int difficulty;

	/// <summary>The wave being played (1 is the first), set by WaveManager.</summary>
	public static int wave;

	/// <summary>Waves of each mission; the last one is the mission's goal.</summary>
	static readonly int[] waves = { 10, 12, 14, 16, 18, 20, 22, 24, 26, 30 };
	/// <summary>Start cash of each mission, in percent of the upgraded base cash.</summary>
	static readonly int[] startCash = { 100, 100, 120, 100, 150, 100, 130, 100, 150, 200 };
	/// <summary>The soldier type a mission allows alone (-1: any).</summary>
	static readonly int[] soldier = { -1, -1, -1, 0, -1, -1, 2, -1, -1, -1 };
	/// <summary>Dogs at once in each mission (0: none).</summary>
	static readonly int[] dogs = { 0, 0, 1, 2, 2, 3, 3, 4, 4, 5 };
	/// <summary>Zombie HP on the first wave and its rise per wave, by mission.</summary>
	static readonly int[] hp = { 60, 70, 80, 90, 100, 110, 120, 130, 140, 150 };
	static readonly int[] hpPerWave = { 10, 12, 14, 16, 18, 20, 22, 24, 26, 30 };
	/// <summary>By difficulty 0..4: zombie HP and kill reward in percent.</summary>
	static readonly int[] hpDifficulty = { 100, 150, 100, 200, 300 };
	static readonly int[] cashDifficulty = { 100, 120, 100, 150, 50 };
	/// <summary>The camera rig's x and z bounds when the scene marks none.</summary>
	static readonly float[] cameraBounds = { -30, 30, -40, 30 };

	public static int mIndexD
	{
		get { return mission + 1000 * difficulty; }
	}

	public static int GetMissionsNum()
	{
		return waves.Length;
	}

	/// <summary>Stars for the best wave reached in mission id (any difficulty): 3 for the whole mission, 2 for two thirds, 1 for one third.</summary>
	public static int GetStars(int id, int waveMax)
	{
		int goal = waves[id % 1000];
		if (waveMax >= goal) return 3;
		if (waveMax * 3 >= goal * 2) return 2;
		if (waveMax * 3 >= goal) return 1;
		return 0;
	}

	public static int StartCash(int cash)
	{
		return cash * startCash[mission] / 100;
	}

	public static int GetMissionSoldier()
	{
		return soldier[mission];
	}

	public static int GetZombieHP()
	{
		return (hp[mission] + hpPerWave[mission] * (Mathf.Max(wave, 1) - 1)) * hpDifficulty[difficulty] / 100;
	}

	public static float GetZombieCashMul()
	{
		return cashDifficulty[difficulty] / 100f;
	}

	public static int GetZombieDogsNum()
	{
		return dogs[mission];
	}

	public static int LastWaveNum()
	{
		return waves[mission];
	}

	public static bool LastWave()
	{
		return wave >= waves[mission];
	}

	/// <summary>Wave w is reached: the best wave of this mission and difficulty is kept as "WaveMax"+mIndexD.</summary>
	public static void SetWave(int w)
	{
		wave = w;
		if(w > SaveWrapper.GetInt("WaveMax" + mIndexD))
			SaveWrapper.SetInt("WaveMax" + mIndexD, w);
	}

	/// <summary>Keeps the camera rig t inside the mission's bounds; the near edge moves in by the zoom.</summary>
	public static void ClampCamera(Transform t, float zoom)
	{
		Vector3 p = t.position;
		p.x = Mathf.Clamp(p.x, cameraBounds[0], cameraBounds[1]);
		p.z = Mathf.Clamp(p.z, cameraBounds[2] - zoom, cameraBounds[3] - zoom);
		t.position = p;
	}
}
