/*
 * Declares an event type whose payload is a TargetPModeEventInformation value, with no other
 * members.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetPModeEvent : CompositeEvent<TargetPModeEventInformation>
    {
        public TargetPModeEvent()
            : base()
        {
        }
    }
}
