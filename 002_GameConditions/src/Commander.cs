using UnityEngine;

[System.Serializable]
public class Commander : MonoBehaviour
{
	[System.NonSerialized]
	private static int[] count;

	/// <summary>
	/// The static counts are wiped on every Awake, which drops counts from earlier commanders.
	/// </summary>
	public virtual void Awake()
	{
		// Five slots, so CommanderType values must fall in 0 to 4.
		count = new int[5];
		for (int i = 0; i < count.Length; i++)
		{
			count[i] = 0;
		}
	}

	public static void Add(CommanderType type)
	{
		count[(int)type] = count[(int)type] + 1;
		// Flags the team to refresh so bonuses take effect.
		TeamManager.updateMembersNow = true;
	}

	public static void Remove(CommanderType type)
	{
		count[(int)type] = count[(int)type] - 1;
		TeamManager.updateMembersNow = true;
	}

	public static int AddRank()
	{
		int num;
		// Any count above zero grants the bonus; stacking adds nothing more.
		num = count[1] <= 0 ? 0 : 1;
		return num;
	}

	public static float ExplMul()
	{
		float num;
		num = count[2] <= 0 ? 1f : 2f;
		return num;
	}

	public static float ElectricMul()
	{
		float num;
		num = count[3] <= 0 ? 1f : 2f;
		return num;
	}

	public static float HealPriceMul()
	{
		float num;
		num = count[4] <= 0 ? 1f : 0.5f;
		return num;
	}

	public static bool Medic()
	{
		bool num;
		num = count[4] > 0;
		return num;
	}
}
