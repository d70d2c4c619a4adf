using System;
using System.Collections.Generic;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// GNodeRunControl is a class for a top-level group node with respect to run control.  The number of RunControl groups within a domain should be one.
    /// </summary>
    [Serializable]
    public class GNodeRunControl : GNode
    {
        // ------------------------------------------------------------
        // Method(s)
        // ------------------------------------------------------------
        public GNodeCoreGroup GetCoreGroupNode(string name)
        {
            GNodeCoreGroup coreGroupNode = null;

            // Returns the first match, ignoring case, in descendant order, or null; a null name
            // throws.
            foreach (GNodeCoreGroup check in FindDescendants<GNodeCoreGroup>(EEnabledType.ALL_NODES))
            {
                if (check != null &&
                    name.Equals(check.Name, System.StringComparison.OrdinalIgnoreCase))
                {
                    coreGroupNode = check;
                    break;
                }
            }

            return coreGroupNode;
        }

        /// <summary>
        /// Provides a complete list of all LNodeThreads within this RunControl group, including threads beneath disabled nodes.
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
            // Only threads under GNodeCoreGroup descendants are gathered; LNodes attached straight
            // to this run-control group are skipped. A thread in nested core groups can appear
            // more than once.
            List<LNodeThread> LNodeThreads = new List<LNodeThread>();
            // Core groups are found whatever their enabled state, and enabledType filters only the
            // threads.
            List<GNodeCoreGroup> CoreGroups = this.FindDescendants<GNodeCoreGroup>(EEnabledType.ALL_NODES);

            foreach (GNodeCoreGroup CoreGroup in CoreGroups)
            {
                if (CoreGroup != null)
                {
                    List<LNodeThread> Threads = CoreGroup.FindRelatedLNodeThreads(enabledType);
                    if (Threads.Count > 0)
                    {
                        LNodeThreads.AddRange(Threads);
                    }
                }
            }

            return LNodeThreads;
        }
    }
}
