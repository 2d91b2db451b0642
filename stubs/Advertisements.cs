// Stand-in for the Unity Ads package (UnityEngine.Advertisements), an ad service that is not
// rebuilt: a video "shows" by printing its zone, and a shown video with options finishes.
using System;
using StandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Skipped, Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static string gameId = "";

        /// <summary>Host side: a test may make the network not ready.</summary>
        public static bool networkReady = true;
        static bool initialized;

        public static void Initialize(string appId) { initialized = true; }

        public static bool IsReady(string zoneId) { return initialized && networkReady; }

        public static void Show(string zoneId, ShowOptions options = null)
        {
            Host.Print("Unity Ads: " + zoneId);
            if (options != null && options.resultCallback != null)
                options.resultCallback(ShowResult.Finished);
        }

        internal static void Reset()
        {
            initialized = false;
            networkReady = true;
        }
    }
}
