/// <summary>Owned upgrades are the presence of "Upgrade" + their number in the save.</summary>
public static class UpgradeManager
{
	public static bool Has(int n)
	{
		return SaveWrapper.HasKey("Upgrade" + n);
	}
}
