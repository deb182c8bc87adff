// Stand-in for the Unity Ads service: always supported; after Initialize every placement is ready unless a test has set TestAds.noAdLoaded; Show reports Finished on the next frame.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    // Not an ads API: the test switch. Only a test's own code sets it; while it is true no ad is loaded.
    public static class TestAds
    {
        public static bool noAdLoaded;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized && !TestAds.noAdLoaded;
        }

        // The "ad" plays for one frame; then the viewer has watched it to the end.
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Engine.NextFrame(() =>
            {
                if (options != null && options.resultCallback != null) options.resultCallback(result);
            });
        }
    }
}
