using System;
using System.Collections.Generic;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a target defined chipset node in the hierarchy of the target construct
    /// </summary>
    [Serializable]
    public class LNodeChipset : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeChipset class.
        /// </summary>
        public LNodeChipset()
            : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <inheritdoc />
        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            // Returns false when no broker is set or the broker yields null.
            service = default(TService);

            if (this._serviceBroker != null)
            {
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeChipset>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        /// <summary>
        /// Returns the list of LNodeThreads in this same LNodeChipset
        /// </summary>
        /// <returns>List of LNodeThreads</returns>
        public override List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            // Without an LNodePkg ancestor this returns an empty list instead of throwing.
            List<LNodeThread> LNodeThreads = new List<LNodeThread>();
            LNodePkg NodePkg = FindAncestor<LNodePkg>();
            if (NodePkg != null)
            {
                LNodeThreads = NodePkg.FindRelatedLNodeThreads(enabledType);
            }
            return LNodeThreads;
        }

        /// <summary>
        /// Finds the LNodeUncores that are associated with this LNode and/or in the same LNodePkg
        /// </summary>
        /// <returns>List of LNodeUncores</returns>
        public override List<LNodeUncore> FindRelatedLNodeUncores(EEnabledType enabledType)
        {
            // Like the thread lookup, this returns an empty list without an LNodePkg ancestor.
            return this.FindAncestor<LNodePkg>()?.FindRelatedLNodeUncores(enabledType) ?? new List<LNodeUncore>();
        }

        /// <summary>
        /// Returns the list of LNodeCores in this same LNodePkg
        /// </summary>
        /// <returns>List of LNodeCores</returns>
        public override List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            // Also empty without an LNodePkg ancestor, the same as the uncore lookup.
            return this.FindAncestor<LNodePkg>()?.FindRelatedLNodeCores(enabledType) ?? new List<LNodeCore>();
        }

        #endregion Public Methods
    }
}
