using System;
using System.Collections.Generic;
using System.Text;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// A box-level node in the hierarchy of the target construct.
    /// </summary>
    [Serializable]
    public class LNodeBox : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeBox class.
        /// </summary>
        public LNodeBox()
            : base()
        {
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Returns debug text that is unique for this node type and instance, showing the most important info.
        /// </summary>
        /// <returns>StringBuilder object with certain allocated memory for appending debug text efficiently.</returns>
        protected override StringBuilder _UniqueDebugText()
        {
            // The base text is not used; the output is "Box" plus the name when there is one.
            StringBuilder txt = new StringBuilder();
            txt.Append("Box");
            if (Name != null && Name != "")
            {
                txt.AppendFormat(" ('{0}')", Name);
            }
            return txt;
        }

        /// <summary>
        /// Gets the Instance property from target xml
        /// </summary>
        public uint? Instance { get; internal set; }

        /// <inheritdoc />
        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            // Returns false when no service broker is set or the broker yields null.
            service = default(TService);

            if (this._serviceBroker != null)
            {
                // The lookup is keyed by the LNodeBox type and the "node"/this discriminator pair,
                // so each node instance can resolve its own service.
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeBox>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        /// <summary>
        /// Finds all LNodeThreads related to this node
        /// </summary>
        /// <returns>A list of LNodeThreads</returns>
        public override List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            // Passes the query up to the parent LNode; a box whose parent is not an LNode throws
            // NullReferenceException.
            return (this.Parent as LNode).FindRelatedLNodeThreads(enabledType);
        }

        /// <summary>
        /// Finds LNodeUncores associated with a node
        /// </summary>
        /// <returns>List of LNodeUncores</returns>
        public override List<LNodeUncore> FindRelatedLNodeUncores(EEnabledType enabledType)
        {
            // Same delegation to the parent as the thread lookup.
            return (this.Parent as LNode).FindRelatedLNodeUncores(enabledType);
        }

        /// <summary>
        /// Returns the list of LNodeCores in this same LNodeBox
        /// </summary>
        /// <returns>Returns a list of LNodeCores in the parent lnode</returns>
        public override List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            // Same delegation to the parent as the thread lookup.
            return (this.Parent as LNode).FindRelatedLNodeCores(enabledType);
        }

        #endregion Public Methods

    }
}
