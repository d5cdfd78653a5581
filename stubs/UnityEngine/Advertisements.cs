// Stand-in for the ad service. There is no ad network here: no ad is ever ready, unless a test
// makes one ready and chooses the result that Show hands to the callback.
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
        static bool ready;
        static ShowResult result;

        public static bool IsReady() { return ready; }

        public static void Show(string placementId, ShowOptions options)
        {
            if (!ready)
                return;
            ready = false;
            Engine.Log("ad shown");
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }

        /// <summary>
        /// For tests only: one ad becomes ready, and showing it ends with this result.
        /// </summary>
        internal static void MakeReady(ShowResult showResult)
        {
            ready = true;
            result = showResult;
        }

        internal static void Reset() { ready = false; }
    }
}
