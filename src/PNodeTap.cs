/*
 * Represents a JTAG tap controller in the topology and implements IJtagDevice for it. A tap is
 * built with defaults, as a placeholder from type, stepping, IR length and IDs, or from a
 * ManualTap of which only the valid fields are copied. Its chain position is its index among the
 * parent's children, while its current position counts only the earlier siblings that are
 * serialized and enabled. Serialization depends on the Master link and the TapAccessor.
 * ReplaceSelf swaps in a node of the same type, keeping the children, sibling order, slaves and
 * tap selects.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Intel.DAL.Common.BinaryUtilities;

    [Serializable]
    public class PNodeTap : PNode, IJtagDevice
    {
        private uint _IrLength;
        /// <summary>
        /// Stored serialization state. For a tap without a Master it is the whole answer; for a tap
        /// with a Master, a true value overrides the accessor check.
        /// </summary>
        private bool _IsSerializedOverride;
        private bool _IsDieBoundary;
        private bool _IsPackageBoundary;
        private bool _IsPackageBoundaryOnlyIfMaster;

        /// <summary>
        /// _IsManualTap is set true only by the ManualTap constructor here; _IsVerifiedTap starts
        /// true in every constructor and is read by PNodeTapSelect.IsVerifiedTap.
        /// </summary>
        internal bool _IsManualTap;
        internal bool _IsVerifiedTap;
        internal bool _IsLogicalChild;
        
        /// <summary>
        /// Sets the shared defaults for every constructor. Setting IsSerialized true goes through
        /// the setter, which requires Enabled to be true at this point. Constructors that take
        /// device details then overwrite IsSerialized with false.
        /// </summary>
        private void _constructorStuff()
        {
            this.IsSerialized = true;
            this.Slaves = new List<PNodeTap>();
            this.TapSelects = new List<PNodeTapSelect>();
            this._IrLength = 0;
            this.IsDieBoundary = false;
            _IsManualTap = false;
            _IsVerifiedTap = true;
            _IsLogicalChild = false;
        }

        public PNodeTap(): base()
        {
            this._constructorStuff();
        }

        /// <summary>
        /// Placeholder constructor: the IR length, IDCODE and extended ID are given directly, and
        /// the tap starts not serialized. An irLength above 32 throws from the IrLength setter.
        /// </summary>
        public PNodeTap(string dummyDeviceType, string dummyDeviceStepping, uint irLength, uint? idcode, uint? extId)
            : base(dummyDeviceType, dummyDeviceStepping)
        {
            this._constructorStuff();
            this.IrLength = irLength;
            this.Idcode = idcode;
            this.ExtId = extId;
            this.IsSerialized = false;
        }

        /// <summary>
        /// Same as the placeholder constructor, but it also passes the valid and dummy flags to the
        /// base constructor.
        /// </summary>
        public PNodeTap(string dummyDeviceType, string dummyDeviceStepping, uint irLength, uint? idcode, uint? extId, bool valid, bool dummy)
            : base(dummyDeviceType, dummyDeviceStepping, valid, dummy)
        {
            this._constructorStuff();
            this.IrLength = irLength;
            this.Idcode = idcode;
            this.ExtId = extId;
            this.IsSerialized = false;
        }

        /// <summary>
        /// Builds a tap from a ManualTap, copying each field only when ManualTap.IsValid accepts
        /// it. A missing stepping, or an IR length of uint.MaxValue, leaves the default, for
        /// example an IR length of 0. The tap stays serialized from the shared defaults and is
        /// marked both manual and verified.
        /// </summary>
        internal PNodeTap(ManualTap manualTap)
        {
            this._constructorStuff();
            if (manualTap.IsValid("DeviceType"))
            {
                this.DeviceType = manualTap.DeviceType;
            }
            if (manualTap.IsValid("Stepping"))
            {
                this.Stepping = manualTap.Stepping;
            }
            if (manualTap.IsValid("IrLength"))
            {
                this.IrLength = manualTap.IrLength;
            }
            if (manualTap.IsValid("DeviceSubtypes"))
            {
                // The subtypes are copied into a new list, so later changes to the ManualTap's
                // collection do not reach this tap.
                this._subtypes = new List<string>(manualTap.DeviceSubtypes);
            }

            _IsManualTap = true;
            _IsVerifiedTap = true;
        }

        public PNodeTap DummyClone()
        {
            // Makes a placeholder copy with the same type, stepping, IR length, IDs and broker.
            // Through that constructor the copy starts not serialized, with empty Slaves and
            // TapSelects lists and no Master.
            return new PNodeTap(this.DeviceType, this.Stepping, this.IrLength, this.Idcode, this.ExtId){ServiceBroker=this._serviceBroker};
        }

        protected override StringBuilder _UniqueDebugText()
        {
            var sb = new StringBuilder();
            // TapPosition here is the index among siblings, not the position counted over
            // serialized taps only.
            sb.AppendFormat("Tap{0} ({1} Stepping {2})", TapPosition, DeviceType, Stepping);
            return sb;
        }

        #region Properties
        /// <summary>
        /// IsSerialized reads this for taps that have a Master; a null accessor counts as not
        /// accessible.
        /// </summary>
        public ITapAccessor TapAccessor { get; internal set; }

        /// <summary>
        /// Position of the Tap in the JTAG Chain.  NOTE: NOT normally the same as Node Position!!.
        /// </summary>
        public uint TapPosition
        {
            get 
            {
                // Searches the parent's children for this node and returns its index, counting
                // every sibling whether serialized or not. If the node is not found, 0 is
                // returned, the same as the first position. The Parent must be set.
                uint pos = 0;

                Node[] brethren = this.Parent.Children;

                if (brethren.Length > 0)
                {
                    for (uint nextPos = 0; nextPos < brethren.Length; ++nextPos)
                    {
                        if (brethren[nextPos] == this)
                        {
                            pos = nextPos;
                            break;
                        }
                    }
                }
                return pos;
            }
        }

        public uint TapPositionCurrent
        {
            get
            {
                // Only a tap that is both serialized and enabled has a current position; each
                // failed check throws TopologyException.
                if (!IsSerialized)
                {
                    throw new TopologyException(
                        string.Format("PNodeJtag.TapPositionCurrent Error:  PNodeJtag {0} is not serialized.", this.DeviceType));
                }

                if (!Enabled)
                {
                    throw new TopologyException(
                        string.Format("PNodeJtag.TapPositionCurrent Error:  PNodeJtag {0} is not enabled.", this.DeviceType));
                }

                uint tapPosition = 0;
                Node[] brethren = this.Parent.Children;
                if (brethren.Length > 0)
                {
                    // Only sum up the previous nodes not including this tap itself
                    foreach (Node childNode in brethren)
                    {
                        if (childNode == this)
                        {
                            break;
                        }
                        else if ((childNode as PNodeTap).IsSerialized && (childNode as PNodeTap).Enabled)
                        {
                            tapPosition++;
                        }
                    }
                }
                return tapPosition;
            }
        }

        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? Idcode { get; internal set; }

        public override string LoggerID
        {
            get
            {
                // The debug port is looked for at a fixed depth: two levels up for a plain tap,
                // and four levels up for a tap under a PNodeVirtualJtag. An exception while
                // building the text, such as TapPositionCurrent throwing for a disabled tap, is
                // caught and its message is appended instead.
                string id = this.GetType().Name;
                try
                {
                    PNodeDebugPort dbgPort = null;
                    if (this.Parent != null)
                    {
                        if (this.Parent is PNodeVirtualJtag)
                        {
                            if (this.Parent.Parent != null && this.Parent.Parent.Parent != null)
                            {
                                dbgPort = this.Parent.Parent.Parent.Parent as PNodeDebugPort;
                            }
                        }
                        else
                        {
                            dbgPort = this.Parent.Parent as PNodeDebugPort;
                        }
                    }
                    if (dbgPort != null)
                    {
                        // Serialized taps report their current position; other taps report their
                        // sibling index as an anticipated position.
                        if (IsSerialized)
                        {
                            id += string.Format(": {0}, TapPosition={1}, DebugPort={2}", this.DeviceType, TapPositionCurrent, dbgPort.RdpiPodId);
                        }
                        else
                        {
                            id += string.Format(": {0},  TapPosition(Anticipated)={1}, DebugPort={2}", this.DeviceType, TapPosition, dbgPort.RdpiPodId);
                        }
                        if (this.Parent is PNodeVirtualJtag)
                        {
                            id +=
                                string.Format(", VirtualChain = {0}", (this.Parent as PNodeVirtualJtag).VirtualChainId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    id += string.Format(": {0}, {1}", this.DeviceType, ex.Message);
                }
                return id;
            }
        }

        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? ExtId { get; internal set; }

        public bool IsVirtual
        {
            get
            {
                bool retval = false;
                // A tap is virtual only when its direct parent is a PNodeVirtualJtag; deeper
                // ancestors are not checked.
                if (this.Parent is PNodeVirtualJtag)
                {
                    retval = true;
                }
                return retval;
            }
        }

        [ConfigItemUI]
        public uint IrLength
        {
            get { return this._IrLength; }
            internal set
            {
                // Values 0 to 32 are accepted; 33 or more throws TopologyException and keeps the
                // old length.
                uint max = 32;
                if (value > max)
                {
                    throw new TopologyException("ERROR:  IrLength cannot be greater than 32 for any PNodeTap.");
                }
                this._IrLength = value;
            }
        }

        [ConfigItemUI]
        public bool IsSerialized
        {
            get
            {
                // Without a Master, the stored flag is returned as is. With a Master, a stored
                // true wins; otherwise the tap counts as serialized only if its TapAccessor exists
                // and reports IsAccessible.
                if (this.Master == null)
                {
                    return this._IsSerializedOverride;
                }
                if (!this._IsSerializedOverride)
                {
                    if (this.TapAccessor == null)
                    {
                        return false;
                    }
                    return this.TapAccessor.IsAccessible;
                }
                return true;
            }
            internal set
            {
                // Turning serialization on requires Enabled to be true; setting it to false is
                // allowed in any state.
                if (!this.Enabled & value)
                {
                    throw new TopologyException("ERROR:  Cannot set IsSerialize=True for a PNodeTap that has Enabled=False");
                }
                this._IsSerializedOverride = value;
            }
        }

        public bool IsAccessible
        {
            get
            {
                // For IJtagDevice, accessibility is the same as IsSerialized, including the Master
                // and accessor rules.
                return this.IsSerialized;
            }
        }

        /// <summary>
        /// Master and Slaves are public and are set independently; ReplaceSelf keeps them in step
        /// by pointing each moved slave's Master at the replacement.
        /// </summary>
        public PNodeTap Master { get; set; }

        public List<PNodeTap> Slaves { get; set; }

        public List<PNodeTapSelect> TapSelects { get; set; }

        [ConfigItemUI]
        public BitData IrCapture { get; internal set; }

        public bool IsDieBoundary
        {
            get { return _IsDieBoundary; }
            internal set { _IsDieBoundary = value; }
        }

        public bool IsPackageBoundary
        {
            get { return _IsPackageBoundary; }
            internal set { _IsPackageBoundary = value; }
        }

        public bool IsPackageBoundaryOnlyIfMaster
        {
            get { return _IsPackageBoundaryOnlyIfMaster; }
            internal set { _IsPackageBoundaryOnlyIfMaster = value; }
        }

        public bool IsVerifiedTap
        {
            get
            {
                return _IsVerifiedTap;
            }
        }

        internal string LogicalType { get; set; }

        #endregion

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = default(TService);

            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeTap>(this, 
                            new object[] { "node", this});
            }

            return service != null;
        }

        /// <summary>
        /// Simple wrapper for child method
        /// </summary>
        /// <param name="newNode"></param>
        internal override void ReplaceSelf(Node newNode)
        {
            // The replacement must have exactly the same runtime type, so the cast to PNodeTap
            // below cannot yield null.
            if (this.GetType() != newNode.GetType())
            {
                throw new ApplicationException(@"Cannot replace a Node with another Node that is not the same type!!");
            }
            // A node without a parent, such as a root, has no place to be replaced in.
            if (this.Parent == null)
            {
                throw new ApplicationException("Cannot replace a Node that has no parent!!");
            }

            PNodeTap newtap = newNode as PNodeTap;
            Node parent = this.Parent;

            // Move all the children of "this" into newNode
            foreach (Node child in Children)
            {
                RemoveChild(child);
                newNode.AddChild(child);
            }

            // Move all the siblings of "this" into an array
            var siblings = new List<Node>(parent.Children);
            foreach (Node sibling in siblings)
            {
                parent.RemoveChild(sibling);
            }

            // Insert the newNode into the array where "this" was
            int pos = siblings.IndexOf(this);
            siblings[pos] = newNode;

            // Move all the siblings back in
            foreach (Node sibling in siblings)
            {
                parent.AddChild(sibling);
            }

            // Copy over the new detect results to the master
            newtap.Slaves.Clear();
            foreach (PNodeTap slave in this.Slaves)
            {
                if (slave.TapAccessor != null)
                {
                    slave.TapAccessor.Invalidate(this);
                }
                newtap.Slaves.Add(slave);
                slave.Master = newtap;
            }

            // Copy over remaining tapselects from target tap
            newtap.TapSelects.Clear();
            foreach (var tapsel in this.TapSelects)
            {
                if (tapsel.TapAccessor != null)
                {
                    tapsel.TapAccessor.Invalidate(this);
                }
                newtap.TapSelects.Add(tapsel);
            }

            // Destroy the old node
            this.Discard(false);
        }

    }
}
