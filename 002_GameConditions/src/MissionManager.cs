/// <summary>
/// The missions: which one is played, at which difficulty, and each mission's figures. A mission is
/// saved under mIndexD = mission + 1000 * difficulty.
/// </summary>
public static class MissionManager
{
	public static int mission;
	public static int difficulty;

	/// <summary>Waves of each mission; the last one is the mission's goal.</summary>
	static readonly int[] waves = { 10, 12, 14, 16, 18, 20, 22, 24, 26, 30 };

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
}
