/*
 * Declares an event type whose payload is a string; it adds nothing beyond construction.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetBclkRestoreEvent : CompositeEvent<string>
    {
        public TargetBclkRestoreEvent()
            : base()
        {
        }
    }
}
