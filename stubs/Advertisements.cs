// Stand-in for Unity Ads (UnityEngine.Advertisements), not the ad service: an ad is always ready,
// and Show plays nothing but hands resultCallback the outcome that the host set for the next ad.
using System;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool IsReady() => true;

        public static void Show(string placementId, ShowOptions options) {
            Console.WriteLine($"ad {placementId}: {nextResult}");
            options.resultCallback(nextResult);
        }
    }
}
