/*
 * Groups Quartz event constants, including an enum of event source state identifiers backed by
 * int.
 */
namespace Client
{
    public static class QuartzConstants
    {
        public const int kCGAnyInputEventType = -2;

        public enum EventSourceStates : int
        {
            kCGEventSourceStatePrivate = -1,
            kCGEventSourceStateCombinedSessionState = 0,
            kCGEventSourceStateHIDSystemState = 1,
        }
    }
}
