// Stand-in for the Adjust SDK (attribution is not rebuilt): tracked events are only recorded in memory.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public string eventToken { get; private set; }
    }

    public static class Adjust
    {
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            lock (TrackedEvents)
            {
                TrackedEvents.Add(adjustEvent);
            }
        }
    }
}
