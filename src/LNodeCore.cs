using System;
using System.Collections.Generic;
using System.Text;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a core node in the hierarchy of the target construct.
    /// </summary>
    [Serializable]
    public class LNodeCore : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeCore class.
        /// </summary>
        public LNodeCore()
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
            // Produces "Core", then CoreID in decimal when it is set, then the quoted name.
            StringBuilder txt = new StringBuilder();
            txt.Append("Core");
            if (CoreID.HasValue)
            {
                txt.AppendFormat(" {0}", CoreID);
            }
            if (Name != null && Name != "")
            {
                txt.AppendFormat(" ('{0}')", Name);
            }
            return txt;
        }

        /// <summary>
        /// Gets/Sets the CoreID property
        /// </summary>
        [ConfigItemUI(EValuePresentation.AsHex)]
        public uint? CoreID { get; internal set; }

        /// <summary>
        /// Used to create individual thread objects.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LNodeThread Thread(uint index)
        {
            // Only direct children are checked; the first thread whose ThreadID equals index is
            // returned, or null when none does, and a null ThreadID never matches.
            foreach (Node child in Children)
            {
                if (child is LNodeThread)
                {
                    LNodeThread childThread = child as LNodeThread;
                    if (childThread.ThreadID == index)
                    {
                        return childThread;
                    }
                }
            }
            return null;
        }

        /// <inheritdoc />
        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            // Returns false when no broker is set or the broker yields null.
            service = default(TService);

            if (this._serviceBroker != null)
            {
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeCore>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        /// <summary>
        /// Finds the LNodeUncores that are associated with this LNode and/or in the same LNodeDie
        /// </summary>
        /// <returns>List of LNodeUncores</returns>
        public override List<LNodeUncore> FindRelatedLNodeUncores(EEnabledType enabledType)
        {
            // Assumes an LNodeDie ancestor exists and throws when there is none.
            return this.FindAncestor<LNodeDie>().FindRelatedLNodeUncores(enabledType);
        }

        /// <summary>
        /// Returns a list of LNodeCores in this same LNodeCore
        /// </summary>
        /// <returns>List<LNodeCore></returns>
        public override List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            // Always just this core, whether it is enabled or not, since enabledType is ignored.
            return new List<LNodeCore> { this };
        }

        #endregion Public Methods
    }
}
