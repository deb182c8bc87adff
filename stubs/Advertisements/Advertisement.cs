// Stand-in for the Unity Ads service: always supported; after Initialize every placement is ready; Show reports Finished on the next frame.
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
        static bool initialized;

        public static bool isSupported { get { return true; } }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        // The "ad" plays for one frame; then the viewer has watched it to the end.
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Engine.NextFrame(() =>
            {
                if (options != null && options.resultCallback != null) options.resultCallback(result);
            });
        }
    }
}
