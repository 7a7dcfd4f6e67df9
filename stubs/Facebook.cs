// Stand-in for the Facebook SDK (Facebook.Unity): an app event is printed, nothing is sent.
using System;

namespace Facebook.Unity {
    public static class FB {
        public static void LogAppEvent(string logEvent, float valueToSum) => Console.WriteLine($"app event: {logEvent} {valueToSum}");
    }
}
