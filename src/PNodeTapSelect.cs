/*
 * Represents a tap select under a tap, identified by an optional thread number and an optional
 * device number. It implements IJtagDevice mostly by delegating: IR length, IDCODE, position and
 * verification come from the nearest PNodeTap ancestor, and accessibility and virtual status come
 * from the direct parent. Its selected state is either forced on by an override flag or taken from
 * its TapAccessor.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class PNodeTapSelect : PNode, IJtagDevice
    {
        private bool _isSelectedOverride;

        /// <summary>
        /// The defaults leave the select not selectable but forced selected; the placeholder
        /// constructor then clears the override, so selection depends on the accessor.
        /// </summary>
        private void _constructorStuff()
        {
            this.ThreadSelect = null;
            this.DeviceSelect = null;
            this.IsSelectable = false;
            this.IsSelected = true;
            this.TapSelects = new List<PNodeTapSelect>();
        }

        public List<PNodeTapSelect> TapSelects { get; internal set; }

        public PNodeTapSelect()
            : base()
        {
            this._constructorStuff();
        }

        public PNodeTapSelect(string dummyDeviceType, string dummyDeviceStepping, uint? threadNumber, uint? deviceNumber, bool isSelectable)
            : base(dummyDeviceType, dummyDeviceStepping)
        {
            this._constructorStuff();
            this.IsSelectable = isSelectable;
            this.ThreadSelect = threadNumber;
            this.DeviceSelect = deviceNumber;
            this.IsSelected = false;
        }

        /// <summary>
        /// Builds a placeholder copy with the same type, stepping, thread, device, selectable flag
        /// and broker; the copy's selection override is off.
        /// </summary>
        public PNodeTapSelect DummyClone()
        {
            return new PNodeTapSelect(this.DeviceType, this.Stepping, this.ThreadSelect, this.DeviceSelect, this.IsSelectable){ServiceBroker=this._serviceBroker};
        }

        protected override StringBuilder _UniqueDebugText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Tap Select (");
            // The device type is printed only when it differs, ignoring case, from the type of the
            // ancestor tap, and it is left out when there is no ancestor tap. Example: thread 1
            // and device 2 with a matching type give "Tap Select (Thread 1 Device 2)".
            PNodeTap parent = this.FindAncestor<PNodeTap>();
            if ((parent != null) && (!DeviceType.Equals(parent.DeviceType, StringComparison.OrdinalIgnoreCase)))
            {
                sb.AppendFormat("{0} ", DeviceType);
            }
            if (ThreadSelect != null)
            {
                sb.AppendFormat("Thread {0}", ThreadSelect);
            }
            if (DeviceSelect != null)
            {
                if (ThreadSelect != null)
                {
                    sb.Append(" ");
                }
                sb.AppendFormat("Device {0}", DeviceSelect);
            }
            sb.Append(")");
            return sb;
        }

        #region Properties

        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? ThreadSelect { get; internal set; }

        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? DeviceSelect { get; internal set; }

        [ConfigItemUI]
        public bool IsSelected 
        { 
            get
            {
                // A forced override always wins; otherwise the select counts as selected only when
                // its accessor exists and reports IsAccessible.
                if (this._isSelectedOverride) return true;
                return this.TapAccessor != null && this.TapAccessor.IsAccessible;
            }
            internal set { this._isSelectedOverride = value; } 
        }

        [ConfigItemUI]
        public bool IsSelectable { get; internal set; }

        public bool IsAccessible
        {
            get
            {
                bool returnVal = true;

                // If it isn't selected, then return false, otherwise return the parent's IJtagDevice.IsAccessible
                if (!this.IsSelected)
                {
                    returnVal = false;
                }
                else
                {
                    // The parent is read through IJtagDevice, so a select directly under a
                    // PNodeTap takes on that tap's IsSerialized result.
                    returnVal = (this.Parent as IJtagDevice).IsAccessible;
                }
                return returnVal;
            }
        }

        /// <summary>
        /// Virtual status comes from the direct parent's IJtagDevice view, which for a PNodeTap
        /// means that tap's parent is a PNodeVirtualJtag.
        /// </summary>
        public bool IsVirtual { get { return (this.Parent as IJtagDevice).IsVirtual; } }

        [ConfigItemUI]
        public uint IrLength { get { return base.FindAncestor<PNodeTap>().IrLength; } }

        [ConfigItemUI(EValuePresentation.Hex)]
        public uint? Idcode { get { return base.FindAncestor<PNodeTap>().Idcode; } }

        public uint TapPosition { get { return base.FindAncestor<PNodeTap>().TapPosition; } }

        public ITapAccessor TapAccessor { get; internal set; }

        public bool IsVerifiedTap
        {
            get
            {
                // This member checks for a missing ancestor tap, unlike the other delegating
                // members, and returns false in that case.
                bool isVerified = false;
                PNodeTap parentTap = base.FindAncestor<PNodeTap>();
                if (parentTap != null)
                {
                    isVerified = parentTap._IsVerifiedTap;
                }
                return isVerified;
            }
        }

        internal string LogicalType { get; set; }
        #endregion

        protected override bool _TryGetNodeSpecificService<TService>(out TService service)
        {
            service = default(TService);

            if (_serviceBroker != null)
            {
                service = _serviceBroker.GetServiceByDiscriminatorInstance<TService, PNodeTapSelect>(this, 
                            new object[] { "node", this});
            }

            return service != null;
        }
    }
}
