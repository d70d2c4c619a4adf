/*
 * Declares an event type whose payload is a string, adding no members beyond its constructor.
 */
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    public class AsynchronousErrorEvent : CompositeEvent<string>
    {
        public AsynchronousErrorEvent()
            : base()
        {
        }
    }
}
