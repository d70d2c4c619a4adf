using System;
using System.Collections.Generic;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a group of cores.
    /// </summary>
    /// <example>
    /// While in the future we could support this in the future, we may for example have
    /// a group of "big cores" and a group of "small cores".
    /// <para>
    /// The code to create this node would look something like:
    /// <code>
    ///     GNodeRoot root = new GNodeRoot();
    ///     GNodeCluster cluster = new GNodeCluster();
    ///     root.addChild(cluster);
    ///     GNodeCoreGroup bigCoreGroup = new GNodeCoreGroup();
    ///     cluster.addChild(bigCoreGroup);
    ///     bigCoreGroup.Name = "Big cores";
    /// </code>
    /// </para>
    /// </example>
    [Serializable]
    public class GNodeCoreGroup : GNode
    {
        /// <summary>
        /// Provides a complete list of all LNodeThreads within this core group, including threads beneath disabled nodes.
        /// </summary>
        /// <returns>All LNodeThreads in this same GNodeRunControl.</returns>
        public List<LNodeThread> GetAllThreads()
        {
            return FindRelatedLNodeThreads(EEnabledType.ALL_NODES);
        }

        /// <summary>
        /// Finds all the LNodeCores that are associated with this group or in the case of a group at the GNodeRunControl level, all the LNodeCores in the GNodeRunControl.
        /// </summary>
        /// <returns>A list of LNodeCoreGroups.</returns>
        public override List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            return this.FindRelatedLNodes<LNodeCore>(enabledType, false);
        }

        /// <summary>
        /// Finds all the LNodeThreads that are associated with this group or in the case of a group at the GNodeRunControl level, all the LNodeThreads in the GNodeRunControl.
        /// </summary>
        /// <returns>A list of LNodeThreads.</returns>
        public override List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            return this.FindRelatedLNodes<LNodeThread>(enabledType, true);
        }

        /// <summary>
        /// Initializes a new instance of the GNodeCoreGroup class.
        /// </summary>
        public GNodeCoreGroup()
            : base()
        {
        }
    }
}
