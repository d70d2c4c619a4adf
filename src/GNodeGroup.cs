using System;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a group of GNodes. This is the most general purpose group.
    /// </summary>
    /// <example>
    /// Creating a group node would look like:
    /// <code>
    ///      GNodeRoot root = new GNodeRoot();
    ///      GNodeGroup group = new GNodeGroup();
    ///      root.addChild(group);
    ///      group.Name = "Cores";
    /// </code>
    /// </example>
    [Serializable]
    public class GNodeGroup : GNode
    {
        /// <summary>
        /// Initializes a new instance of the GNodeGroup class.
        /// </summary>
        public GNodeGroup()
            : base()
        {
        }
    }
}
