using System;
using System.Collections.Generic;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents an uncore node in the hierarchy of the target construct
    /// </summary>
    [Serializable]
    public class LNodeUncore : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeUncore class.
        /// </summary>
        public LNodeUncore()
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
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeUncore>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        /// <summary>
        /// Finds LNodeThreads associated with a node
        /// </summary>
        /// <returns>List of LNodeThreads</returns>
        public override List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            // Every relation except the uncore one passes up to the LNodeDie ancestor, which must
            // exist or the call throws.
            return this.FindAncestor<LNodeDie>().FindRelatedLNodeThreads(enabledType);
        }

        /// <summary>
        /// Finds LNodeUncores associated with a node
        /// </summary>
        /// <returns>List of LNodeUncores</returns>
        public override List<LNodeUncore> FindRelatedLNodeUncores(EEnabledType enabledType)
        {
            // Always just this uncore, whatever enabledType is.
            return new List<LNodeUncore> { this };
        }

        /// <summary>
        /// Finds LNodeCores associated with a node
        /// </summary>
        /// <returns>List of LNodeCores</returns>
        public override List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            return this.FindAncestor<LNodeDie>().FindRelatedLNodeCores(enabledType);
        }

        public override List<LNodeBox> FindRelatedLNodeBoxes(EEnabledType enabledType)
        {
            return this.FindAncestor<LNodeDie>().FindRelatedLNodeBoxes(enabledType);
        }

        #endregion Public Methods
    }
}
