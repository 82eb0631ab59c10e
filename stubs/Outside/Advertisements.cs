// Stand-in for the video ad service (UnityEngine.Advertisements): ready once initialised; Show
// prints and reports Finished to the callback. A test may ask for another result, or for no video.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool s_Initialized;

        /// <summary>For tests: what the next videos report, and whether one is ready.</summary>
        public static ShowResult TestResult = ShowResult.Finished;
        public static bool TestReady = true;

        public static void Initialize(string gameId) { s_Initialized = true; }

        public static bool IsReady() { return s_Initialized && TestReady; }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("ad: video shown, " + TestResult);
            if (options != null && options.resultCallback != null) options.resultCallback(TestResult);
        }
    }
}
