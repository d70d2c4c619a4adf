/*
 * Declares an event type whose payload is a string, with only a parameterless constructor.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetPowerRestoreEvent : CompositeEvent<string>
    {
        public TargetPowerRestoreEvent()
            : base()
        {
        }
    }
}
