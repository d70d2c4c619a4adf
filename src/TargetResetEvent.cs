/*
 * Declares an event type whose payload is a string, with no added members.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetResetEvent : CompositeEvent<string>
    {
        public TargetResetEvent()
            : base()
        {
        }
    }
}
