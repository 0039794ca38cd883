/*
 * Fixed strings for Google Analytics: the collection endpoints, the event type names and the
 * session-control values.
 */
namespace Ixrarel.Windows.Common.GoogleAnalytics
{
    public static class GoogleAnalyticsEndpoints
    {
        public const string Collect = "https://www.google-analytics.com/collect";
        public const string DebugCollect = "https://www.google-analytics.com/debug/collect";
        public const string BatchCollect = "https://www.google-analytics.com/batch";
    }

    public static class IxrarelAnalyticsEventTypes
    {
        /// <summary>
        /// nameof makes each value equal to its own member name, so SessionStart is "SessionStart".
        /// </summary>
        public const string SessionStart = nameof(SessionStart);
        public const string SessionEnd = nameof(SessionEnd);
    }

    public static class GoogleAnalyticsSessionControl
    {
        public const string Start = "start";
        public const string End = "end";
        public const string Ignore = "";
    }
}
