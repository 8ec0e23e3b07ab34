// Stand-in for Unity Ads (UnityEngine.Advertisements), an ad stand-in: an ad "shown" reports
// Finished on a later frame unless a test set another result through AdHost.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Not a Unity member: how the next ads end.</summary>
    public static class AdHost
    {
        public static ShowResult Result = ShowResult.Finished;

        internal static void Reset() { Result = ShowResult.Finished; }
    }

    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = AdHost.Result;
            Debug.Log("Advertisement.Show " + placementId);
            Engine.Later(() => showOptions.resultCallback(result));
        }
    }
}
