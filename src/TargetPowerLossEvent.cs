/*
 * Declares an event type carrying a string payload, adding no members beyond its constructor.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetPowerLossEvent : CompositeEvent<string>
    {
        public TargetPowerLossEvent()
            : base()
        {
        }
    }
}
