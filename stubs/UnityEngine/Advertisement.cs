// Stand-in for the Unity engine: the Unity Ads service (UnityEngine.Advertisements); there is no video, so a shown ad finishes at once.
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
        public enum DebugLevel { None = 0, Error = 1 }
        public static DebugLevel debugLevel = DebugLevel.Error;
        static bool isInitialized;

        public static void Initialize(string gameId) { isInitialized = true; }
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (!isInitialized) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
            Debug.Log("Advertisement.Show " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
