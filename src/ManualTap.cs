/*
 * Holds a tap description given by hand: device type, stepping, optional subtypes and an optional
 * IR length. It also reports which of these fields carry usable values. PNodeTap's internal
 * constructor reads it through IsValid and copies only the fields that pass, so unset or
 * out-of-range values leave the tap's defaults in place.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class ManualTap
    {
        private string _deviceType = string.Empty;
        private string _stepping = string.Empty;
        private IEnumerable<string> _deviceSubtypes;
        /// <summary>
        /// uint.MaxValue marks the IR length as never given; only the third constructor sets it,
        /// and IsValid rejects this value.
        /// </summary>
        private uint _irLength = uint.MaxValue;

        public ManualTap(string deviceType, string stepping)
        {
            this.DeviceType = deviceType;
            this.Stepping = stepping;
            this.DeviceSubtypes = Enumerable.Empty<string>();
        }

        public ManualTap(string deviceType, string stepping, IEnumerable<string> deviceSubtypes)
        {
            this.DeviceType = deviceType;
            this.Stepping = stepping;
            this.DeviceSubtypes = deviceSubtypes;
        }

        /// <summary>
        /// This constructor leaves DeviceSubtypes null, so IsValid reports DeviceSubtypes as not
        /// valid, unlike the empty sequence set by the first constructor.
        /// </summary>
        public ManualTap(string deviceType, string stepping, uint irLength)
        {
            this.DeviceType = deviceType;
            this.Stepping = stepping;
            this.IrLength = irLength;
        }

        #region Properties
        public string DeviceType
        {
            get { return this._deviceType; }
            private set { this._deviceType = value; }
        }

        public string Stepping
        {
            get { return this._stepping; }
            private set { this._stepping = value; }
        }

        public IEnumerable<string> DeviceSubtypes
        {
            get { return this._deviceSubtypes; }
            set { this._deviceSubtypes = value; }
        }

        public uint IrLength
        {
            get { return this._irLength; }
            private set { this._irLength = value; }
        }
        #endregion

        /// <summary>
        /// Returns whether a propertyName is set with a valid value
        /// </summary>
        /// <param name="propertyName">Name of the property. Case-insensitive match.</param>
        /// <returns>true if recognized and set with a valid value</returns>
        public bool IsValid(string propertyName)
        {
            // Names match case-insensitively; an unknown or null name falls through every branch
            // and returns false.
            bool isValid = false;
            if (string.Equals(propertyName, "DeviceType", StringComparison.OrdinalIgnoreCase))
            {
                isValid = !string.IsNullOrEmpty(this._deviceType);
            }
            else if (string.Equals(propertyName, "Stepping", StringComparison.OrdinalIgnoreCase))
            {
                isValid = !string.IsNullOrEmpty(this._stepping);
            }
            else if (string.Equals(propertyName, "DeviceSubtypes", StringComparison.OrdinalIgnoreCase))
            {
                if (this._deviceSubtypes == null)
                {
                    isValid = false;
                }
                else
                {
                    // An empty sequence passes, since All returns true when there are no elements;
                    // a single null or empty subtype fails the whole set.
                    isValid = this._deviceSubtypes.All<string>(delegate(string subtype) { return !string.IsNullOrEmpty(subtype); });
                }
            }
            else if (string.Equals(propertyName, "IrLength", StringComparison.OrdinalIgnoreCase))
            {
                // Valid lengths are 0 through 32, the same upper bound PNodeTap.IrLength enforces,
                // so for example 33 is rejected here instead of throwing later in the tap setter.
                isValid = this._irLength != uint.MaxValue && this._irLength <= 32;
            }
            return isValid;
        }
    }
}
