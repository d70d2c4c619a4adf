// Stand-in for the outside binary utilities library (Intel.DAL.Common.BinaryUtilities): a bit
// vector of up to 64 bits and the 16- and 32-bit register field descriptors.
using System;
using System.Globalization;

namespace Intel.DAL.Common.BinaryUtilities
{
    [Serializable]
    public class BitData
    {
        private readonly int _width;
        private readonly ulong _value;

        public BitData(int width, uint value)
        {
            _width = _CheckWidth(width);
            _value = value & _Mask(width);
        }

        /// <summary>
        /// Parses decimal or 0x-prefixed hex text; a value wider than the width is an error.
        /// </summary>
        public BitData(int width, string text)
        {
            _width = _CheckWidth(width);
            _value = _Parse(text);
            if ((_value & ~_Mask(width)) != 0)
            {
                throw new OverflowException(string.Format("\"{0}\" does not fit in {1} bits.", text, width));
            }
        }

        /// <summary>
        /// Parses decimal or 0x-prefixed hex text; hex text is as wide as its digits, decimal is 32
        /// bits wide unless the value needs more.
        /// </summary>
        public BitData(string text)
        {
            _value = _Parse(text);
            string trimmed = text.Trim();
            int width = _IsHex(trimmed) ? 4 * (trimmed.Length - 2) : 32;
            while (width < 64 && (_value & ~_Mask(width)) != 0)
            {
                width++;
            }
            _width = Math.Min(width, 64);
        }

        public uint ToUInt32()
        {
            return (uint)_value;
        }

        /// <summary>
        /// The value as 0x and one hex digit for every four bits of the width.
        /// </summary>
        public string ToHex()
        {
            return "0x" + _value.ToString("X" + ((_width + 3) / 4).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        public uint Extract(int start, int length)
        {
            if (start < 0 || length < 1 || length > 32 || start + length > _width)
            {
                throw new ArgumentOutOfRangeException("start");
            }
            return (uint)((_value >> start) & _Mask(length));
        }

        public override string ToString()
        {
            return ToHex();
        }

        private static int _CheckWidth(int width)
        {
            if (width < 1 || width > 64)
            {
                throw new ArgumentOutOfRangeException("width");
            }
            return width;
        }

        private static ulong _Mask(int width)
        {
            return width >= 64 ? ulong.MaxValue : ((1UL << width) - 1);
        }

        private static bool _IsHex(string text)
        {
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
        }

        private static ulong _Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            string trimmed = text.Trim();
            ulong value;
            bool parsed = _IsHex(trimmed)
                ? ulong.TryParse(trimmed.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value)
                : ulong.TryParse(trimmed, NumberStyles.None, CultureInfo.InvariantCulture, out value);
            if (!parsed)
            {
                throw new FormatException(string.Format("\"{0}\" is not a decimal or 0x-hex number.", text));
            }
            return value;
        }
    }

    /// <summary>
    /// A field of a 16-bit register: length bits starting at bit start.
    /// </summary>
    public class BitField16
    {
        private readonly int _start;
        private readonly ushort _mask;

        public BitField16(int start, int length)
        {
            if (start < 0 || length < 1 || start + length > 16)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            _start = start;
            _mask = (ushort)(((1 << length) - 1) << start);
        }

        public int Get(ushort register)
        {
            return (register & _mask) >> _start;
        }

        public void Set(ref ushort register, ushort value)
        {
            register = (ushort)((register & ~_mask) | ((value << _start) & _mask));
        }
    }

    /// <summary>
    /// A field of a 32-bit register: length bits starting at bit start.
    /// </summary>
    public class BitField32
    {
        public BitField32(int start, int length)
        {
            if (start < 0 || length < 1 || start + length > 32)
            {
                throw new ArgumentOutOfRangeException("length");
            }
        }
    }
}
