using System;
using System.Collections.Generic;
using System.Text;
using Intel.Composite;
using Intel.Composite.Interface;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Represents a thread node in the hierarchy of the target construct.
    /// </summary>
    [Serializable]
    public class LNodeThread : LNode
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the LNodeThread class.
        /// </summary>
        public LNodeThread()
            : base()
        {
        }

        /// <summary>
        /// Builds a thread carrying only a device type, a stepping and a thread ID, which
        /// DummyClone uses.
        /// </summary>
        public LNodeThread(string dummyDeviceType, string dummyDeviceStepping, uint? threadId)
            : base(dummyDeviceType, dummyDeviceStepping)
        {
            ThreadID = threadId;
        }

        /// <summary>
        /// The copy keeps the device type, stepping, ThreadID and broker, but not the name, the
        /// APIC ID or a place in the tree.
        /// </summary>
        public LNodeThread DummyClone()
        {
            return new LNodeThread(DeviceType, Stepping, ThreadID) { ServiceBroker = this._serviceBroker };
        }

        #endregion Constructors

        /// <summary>
        /// Returns debug text that is unique for this node type and instance, showing the most important info.
        /// </summary>
        /// <returns>StringBuilder object with certain allocated memory for appending debug text efficiently.</returns>
        protected override StringBuilder _UniqueDebugText()
        {
            // Produces "Thread", then ThreadID in decimal when it is set, then the quoted name.
            StringBuilder txt = new StringBuilder();
            txt.Append("Thread");
            if (ThreadID.HasValue)
            {
                txt.AppendFormat(" {0}", ThreadID);
            }
            if (Name != null && Name != "")
            {
                txt.AppendFormat(" ('{0}')", Name);
            }
            return txt;
        }

        #region Properties
        /// <summary>
        /// Unique ID within core
        ///
        /// In the previous architecture for LThreadTid... 
        /// "This unique parameter is required to send correct config transaction and trigger bus event get generated. 
        /// This is used to give access to HSDES configuration and PWRGOOD with right tid and get corresponding trigger bus event to arrive platform correctly."
        /// </summary>
        [ConfigItemUI(EValuePresentation.AsHex)]
        public uint? ThreadID { get; internal set; }

        public virtual string ThreadAlias { get; set; }

        /// <summary>
        /// APIC ID, primarily used in HT offlining but may be needed for other functionality
        /// as well in the future.
        /// </summary>
        [ConfigItemUI(EValuePresentation.AsHex)]
        public uint? APICID { get; set; }
        #endregion Properties

        #region Public Methods

        /// <inheritdoc />
        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            // Returns false when no broker is set or the broker yields null.
            service = default(TService);

            if (this._serviceBroker != null)
            {
                service = this._serviceBroker.GetServiceByDiscriminatorInstance<TService, LNodeThread>(this, new Object[] { "node", this });
            }

            return service != null;
        }

        /// <summary>
        /// Returns a list of LNodeThreads in this same LNodeCore including this LNodeThread
        /// </summary>
        /// <returns>List of LNodeThreads</returns>
        public override List<LNodeThread> FindRelatedLNodeThreads(EEnabledType enabledType)
        {
            // Needs an LNodeCore ancestor, and throws when there is none.
            return this.FindAncestor<LNodeCore>().FindDescendants<LNodeThread>(enabledType);
        }

        /// <summary>
        /// Finds the LNodeUncores that are associated with this LNode and/or in the same LNodeDie
        /// </summary>
        /// <returns>List of LNodeUncores</returns>
        public override List<LNodeUncore> FindRelatedLNodeUncores(EEnabledType enabledType)
        {
            // Needs an LNodeDie ancestor.
            return this.FindAncestor<LNodeDie>().FindRelatedLNodeUncores(enabledType);
        }

        /// <summary>
        /// Returns a list of LNodeCores in this same LNodeCore
        /// </summary>
        /// <returns>List<LNodeCore></returns>
        public override List<LNodeCore> FindRelatedLNodeCores(EEnabledType enabledType)
        {
            // A missing or disabled core gives an empty list, and enabledType is not consulted.
            LNodeCore foundLNodeCore = this.FindAncestor<LNodeCore>();

            List<LNodeCore> lNodeCoreList = new List<LNodeCore>();

            if (foundLNodeCore != null && foundLNodeCore.Enabled)
            {
                lNodeCoreList.Add(foundLNodeCore);
            }

            return lNodeCoreList;
        }

        #endregion Public Methods
    }
}
