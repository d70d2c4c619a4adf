/*
 * Declares an event type with a string payload; it adds nothing beyond construction.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetResetBreakHintEvent : CompositeEvent<string>
    {
        public TargetResetBreakHintEvent()
            : base()
        {
        }
    }
}
