using System;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Thrown when a change would break the rules of a topology tree.
    /// </summary>
    [Serializable]
    public class TopologyException : Exception
    {
        public TopologyException(string message)
            : base(message)
        {
        }
    }
}
