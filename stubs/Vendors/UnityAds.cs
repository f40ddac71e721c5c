// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is ready unless the UNITYADS_READY setting is 0, and a
// shown video is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }

        public static bool IsReady(string placementId)
        {
            return Environment.GetEnvironmentVariable("UNITYADS_READY") != "0";
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[unityads] video shown (" + placementId + "): finished");
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
