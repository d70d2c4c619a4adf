/*
 * Declares two event types that add no members: the first carries a string payload, the second a
 * ReconfigInformation payload.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class ReconfigStartEvent : CompositeEvent<string>
    {
        public ReconfigStartEvent()
            : base()
        {
        }
    }

    public class ReconfigCompleteEvent : CompositeEvent<ReconfigInformation>
    {
        public ReconfigCompleteEvent()
            : base()
        {
        }
    }
}
