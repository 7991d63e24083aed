/// <summary>
/// The build's flags, read only: this build is the Linux standalone one, sold outside Steam and the
/// Android stores, with a keyboard.
/// </summary>
public static class Platform
{
	public static readonly bool linuxStandalone = true;
	public static readonly bool steam = false;
	public static readonly bool amazon = false;
	public static readonly bool cafeBazaar = false;
	public static readonly bool noAds = false;
	public static readonly bool noRewardAds = false;
	public static readonly bool noIAPshop = false;
	public static readonly bool keyboardAvailable = true;

	/// <summary>The Android API level; 0 off Android.</summary>
	public static int GetAndroidVersion()
	{
		return 0;
	}
}
