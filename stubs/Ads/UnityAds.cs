// Stand-in for the Unity Ads plug-in's UnityEngine.Advertisements (not available here).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// Every placement is ready once initialised; a shown ad prints a line and finishes at once.
    /// </summary>
    public static class Advertisement
    {
        private static bool sInitialized;

        public static void Initialize(string gameId)
        {
            sInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return sInitialized;
        }

        public static void Show(ShowOptions options)
        {
            Show("video", options);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (sInitialized)
            {
                Console.WriteLine("[UnityAds] show " + placementId);
                result = ShowResult.Finished;
            }
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
