using System.Text.RegularExpressions;

public static class CloudSave_Utils
{
	static readonly Regex emailFormat = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

	public static bool TestValidEmailFormat(string email)
	{
		return emailFormat.IsMatch(email);
	}

	/// <summary>
	/// The URL to use: Android 9 (API 28) and later refuse plain http, so there it goes over https;
	/// elsewhere the URL stays as it is.
	/// </summary>
	public static string GetUrlWithSecureProtocol(string url)
	{
		if (Platform.GetAndroidVersion() >= 28 && url.StartsWith("http://"))
		{
			return "https://" + url.Substring("http://".Length);
		}
		return url;
	}
}
