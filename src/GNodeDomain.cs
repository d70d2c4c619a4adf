using System;
using System.Collections.Generic;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a group of RunControl groups.
    /// <remarks>
    /// Currently this Node doesn't provide any functionality. We may use a separate node or
    /// de-enabling to achieve a functional split.
    /// </remarks>
    /// </summary>
    [Serializable]
    public class GNodeDomain : GNode
    {

        #region Fields

        /// <summary>
        /// Cached after the first successful lookup; it is not cleared if the tree changes later.
        /// </summary>
        private GNodeRunControl _mainRunControl;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns this domain's run control group.
        /// </summary>
        /// <remarks>The domain much contain exactly one RunControl group.</remarks>
        public GNodeRunControl GetRunControlGroupNode()
        {
            if (_mainRunControl == null)
            {
                // Searches every descendant, disabled ones included, so a disabled run-control
                // group still counts toward the one-only rule.
                List<GNodeRunControl> RunControls = this.FindDescendants<GNodeRunControl>(EEnabledType.ALL_NODES);

                if (RunControls.Count == 1)
                {
                    _mainRunControl = RunControls[0];
                }
                else if (RunControls.Count > 1)
                {
                    string rcList = string.Empty;
                    foreach (GNodeRunControl rc in RunControls)
                    {
                        if (!string.IsNullOrEmpty(rcList))
                        {
                            rcList += ", ";
                        }
                        rcList += rc.Name;
                    }
                    throw new TopologyException(string.Format("Found multiple RunControl groups ({0}) in domain \"{1}\"!", rcList, this.Name));
                }
            }

            // Reached both when none is found and when the cache is empty, so a domain without run
            // control always throws.
            if (_mainRunControl == null)
            {
                throw new TopologyException(string.Format("Can't find a RunControl group in domain \"{0}\"!", this.Name));
            }

            return _mainRunControl;
        }

        #endregion Public Methods

        /// <summary>
        /// Initializes a new instance of the GNodeDomain class.
        /// </summary>
        public GNodeDomain()
            : base()
        {
        }
    }
}
