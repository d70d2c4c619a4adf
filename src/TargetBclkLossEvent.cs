/*
 * Declares an event type with a string payload and only a parameterless constructor.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class TargetBclkLossEvent : CompositeEvent<string>
    {
        public TargetBclkLossEvent()
            : base()
        {
        }
    }
}
