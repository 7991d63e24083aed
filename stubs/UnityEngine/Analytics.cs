// Stand-in for Unity Analytics' data privacy calls (UnityEngine.Analytics, not Unity's code): the privacy
// page's URL comes from the STANDIN_PRIVACY_URL setting (a page on this machine by default), and the
// player has not opted out.
using System;

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        public static string Url
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_PRIVACY_URL") ?? "http://127.0.0.1:8080/privacy"; }
        }

        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
        {
            success(Url);
        }

        public static void FetchOptOutStatus(Action<bool> optOutAction = null)
        {
            optOutAction?.Invoke(false);
        }
    }
}
