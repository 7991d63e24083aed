/*
 * Keeps a static count of the commanders present for each CommanderType and turns the counts into
 * gameplay bonuses. Add and Remove change a count and tell TeamManager to refresh its members.
 */
using UnityEngine;

[System.Serializable]
public class Commander : MonoBehaviour
{
	[System.NonSerialized]
	private static int[] count;

	public virtual void Awake()
	{
		// Awake must run before Add or Remove, or count is still null. Each Awake sets all counts
		// back to zero.
		count = new int[(int)CommanderType.num];
		for (int i = 0; i < count.Length; i++)
		{
			count[i] = 0;
		}
	}

	public static void Add(CommanderType type)
	{
		count[(int)type] = count[(int)type] + 1;
		TeamManager.updateMembersNow = true;
	}

	public static void Remove(CommanderType type)
	{
		count[(int)type] = count[(int)type] - 1;
		TeamManager.updateMembersNow = true;
	}

	public static int AddRank()
	{
		// Any positive count gives the same bonus, so two rank commanders still return 1.
		return count[(int)CommanderType.addRank] <= 0 ? 0 : 1;
	}

	public static float ExplMul()
	{
		return count[(int)CommanderType.addExplosives] <= 0 ? 1f : 2f;
	}

	public static float ElectricMul()
	{
		return count[(int)CommanderType.addElectric] <= 0 ? 1f : 2f;
	}

	public static float HealPriceMul()
	{
		return count[(int)CommanderType.medic] <= 0 ? 1f : 0.5f;
	}

	public static bool Medic()
	{
		return count[(int)CommanderType.medic] > 0;
	}
}
