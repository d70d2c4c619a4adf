/*
 * Declares an event type carrying a string payload, with no members of its own.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetPrdyEvent : CompositeEvent<string>
    {
        public TargetPrdyEvent()
            : base()
        {
        }
    }
}
