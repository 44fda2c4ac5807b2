// Stand-in for the Adjust SDK (attribution is not rebuilt): tracked events go nowhere.
namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
        }
    }
}
