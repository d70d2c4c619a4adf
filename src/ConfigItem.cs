/*
 * Exposes one property of another object as text through reflection, so it can be shown, edited
 * and stepped through as strings. The constructor binds the wrapper to the property by name and
 * reads its ConfigItemUI attribute. ToString reads the live value and formats it, and FromString
 * parses text back into the property's type and writes it. Doubles are shown with an SI prefix
 * such as k, M or m followed by the unit, and parsing strips the unit and prefix again, so shown
 * text can be parsed back. FindValue and FindValues build on these two conversions to preview one
 * value or list evenly spaced values.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using Intel.DAL.Common.BinaryUtilities;


namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Holds no value itself: every read and write goes to the wrapped object's property, so
    /// changes made elsewhere show up on the next ToString.
    /// </summary>
    [System.Serializable]
    public class ConfigItem : IConfigItem
    {
        /// <summary>
        /// The wrapped property; its PropertyType selects the branch in every conversion method.
        /// </summary>
        protected System.Reflection.PropertyInfo m_propertyInfo;
        /// <summary>
        /// Presentation attribute taken from the property; its DisplayAs picks significant digits
        /// for doubles and hex for UInt32.
        /// </summary>
        protected ConfigItemUI m_configItemUI;
        /// <summary>
        /// Object whose property is read and written on each call.
        /// </summary>
        protected object m_objRef;

        // IConfigItem interface implementation
        public string Identifier { get; protected set; }
        /// <summary>
        /// Appended after formatted double and UInt32 values and after the int steps of FindValues,
        /// and stripped again when parsing; may be null or empty.
        /// </summary>
        public string Unit { get; protected set; }
        public string Description { get; protected set; }

        /// <summary>
        /// Choices for a pick list, filled by the constructor with enum names or False and True;
        /// other types leave it null.
        /// </summary>
        public string[] Enumeration { get; protected set; }
        public string Minimum { get; protected set; }
        public string Maximum { get; protected set; }

        /// <summary>
        /// Returns iCount texts evenly spaced from strStart to strEnd, both ends included, for
        /// double and int properties. It returns null for other types, null ends, iCount below 2 or
        /// ends that do not parse. Requiring iCount above 1 keeps the divisor iCount - 1 nonzero.
        /// </summary>
        public string[] FindValues(string strStart, string strEnd, int iCount)
        {
            string[] aValues = null;

            // only support double and int types
            if (strStart != null && strEnd != null && iCount > 1)
            {
                if (m_propertyInfo.PropertyType == typeof(double))
                {
                    // Text that does not convert offers no values.
                    if (!(_ConvertToPropertyType(strStart) is double fStart) || !(_ConvertToPropertyType(strEnd) is double fEnd))
                        return null;
                    // With ends 0 and 1 and iCount 5 the step is 0.25, giving 0, 0.25, 0.5, 0.75
                    // and 1, each formatted as ToString would show it.
                    double fStep = (fEnd - fStart) / (iCount - 1);
                    aValues = new string[iCount];
                    double fValue = fStart;
                    for (int i = 0; i < iCount; i++)
                    {
                        aValues[i] = _ValueToString(fValue);
                        fValue += fStep;
                    }
                }
                else if (m_propertyInfo.PropertyType == typeof(int))
                {
                    if (!(_ConvertToPropertyType(strStart) is int nStart) || !(_ConvertToPropertyType(strEnd) is int nEnd))
                        return null;
                    // Steps are computed in double and each one is rounded to an int, so uneven
                    // steps still reach both ends: 0 to 10 with iCount 4 gives 0, 3.33, 6.67 and
                    // 10, shown as 0, 3, 7 and 10.
                    double fStart = nStart;
                    double fEnd = nEnd;
                    double fStep = (fEnd - fStart) / (iCount - 1);
                    aValues = new string[iCount];
                    double fValue = fStart;
                    for (int i = 0; i < iCount; i++)
                    {
                        // The unit is appended directly, and the int parser strips it again.
                        aValues[i] = ((int)Math.Round(fValue)).ToString() + Unit;
                        fValue += fStep;
                    }
                }
            }

            return aValues;
        }


        // additional methods for utilities
        protected string _ValueToString(object objValue)
        {
            // Formats a value of the property's type. Null shows as "(none)", which
            // _ConvertToPropertyType reads back as null.
            string strResult = null;
            if (objValue == null)
            {
                strResult = "(none)";
            }
            else if (m_propertyInfo.PropertyType == typeof(double))
            {
                double value = (double)objValue;
                // Shown in the invariant culture, which is the one _ConvertToPropertyType parses.
                System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
                string format = null;
                // Without eDoubleSig3 or eDoubleSig6 the format stays null, which gives the
                // general format.
                format = m_configItemUI.DisplayAs == EValuePresentation.eDoubleSig3 ? "g3" : format;
                format = m_configItemUI.DisplayAs == EValuePresentation.eDoubleSig6 ? "g6" : format;
                // The prefix is chosen by magnitude and the value is divided to match: 2500000
                // with g3 gives 2.5M, 0.05 gives 50m, and values from 0.1 up to below 1000 get no
                // prefix. Zero is caught first because it matches no range and would otherwise
                // fall through to the n branch.
                strResult = value == 0 ? value.ToString() :
                    (Math.Abs(value) >= 1.0e9) ? ((value / 1e9).ToString(format, invariant) + "G") :
                    (Math.Abs(value) >= 1.0e6) ? ((value / 1e6).ToString(format, invariant) + "M") :
                    (Math.Abs(value) >= 1.0e3) ? ((value / 1e3).ToString(format, invariant) + "k") :
                    (Math.Abs(value) >= 1.0e-1) ? ((value).ToString(format, invariant)) :
                    (Math.Abs(value) >= 1.0e-3) ? ((value / 1e-3).ToString(format, invariant) + "m") :
                    (Math.Abs(value) >= 1.0e-6) ? ((value / 1e-6).ToString(format, invariant) + "u") :
                    ((value / 1.0e-9).ToString(format, invariant) + "n");
                strResult = strResult + Unit;
            }
            else if ((m_propertyInfo.PropertyType == typeof(System.Nullable<UInt32>)) || (m_propertyInfo.PropertyType == typeof(UInt32)))
            {
                UInt32 nValue = (UInt32)objValue;
                // Hex display goes through a 32-bit BitData, and plain display is decimal; the
                // unit follows either way.
                strResult = (m_configItemUI.DisplayAs == EValuePresentation.eHex ? (new BitData(32, nValue)).ToHex() : nValue.ToString()) + Unit;
            }
            else if (m_propertyInfo.PropertyType == typeof(System.Collections.Generic.List<string>))   //string list type
            {
                // Items are joined with ", " between them and no separator before the first; no
                // unit is added.
                StringBuilder strBldr = new StringBuilder();
                System.Collections.Generic.List<string> values = objValue as System.Collections.Generic.List<string>;
                string strConnector = string.Empty;
                foreach (string str in values)
                {
                    strBldr.AppendFormat("{0}{1}", strConnector, str);
                    strConnector = ", ";
                }
                strResult = strBldr.ToString();
            }
            else
            {
                // Other types, ints included, use their own ToString and get no unit.
                strResult = objValue.ToString();
            }
            return strResult;
        }

        /// <summary>
        /// Previews how a text would be shown by writing it to the property, reading it back and
        /// then writing the old value again. Because FromString swallows errors, text that cannot be
        /// converted leaves the property unchanged, and the current value comes back.
        /// </summary>
        public string FindValue (string strValue)
        {
            // save original value
            object objOrg = m_propertyInfo.GetValue(m_objRef, null);

            // set new value
            FromString(strValue);

            // retreive value
            string strResult = ToString();

            // restore original value; as in FromString, a setter that fails is ignored
            try
            {
                m_propertyInfo.SetValue(m_objRef, objOrg, null);
            }
            catch (System.Exception)
            {
            }

            return strResult;
        }

        public override string ToString()
        {
            return _ValueToString(m_propertyInfo.GetValue(m_objRef, null));
        }

        /// <summary>
        /// Parses text into the property's type. It returns null for null, empty or "(none)" text,
        /// and for int, double or bool text that does not parse. Enum text that matches no name
        /// throws instead.
        /// </summary>
        protected object _ConvertToPropertyType(string strValue)
        {
            object objResult = null;
            if ((strValue == null) || ((strValue.Length == 0) || (strValue == "(none)")))
            {
                objResult = null;
            }
            else if (m_propertyInfo.PropertyType == typeof(int))
            {
                int nResult;
                // A unit at the end, as FindValues adds it, is dropped.
                if ((Unit != null) && (Unit.Length > 0) && strValue.EndsWith(Unit))
                    strValue = strValue.Substring(0, strValue.Length - Unit.Length);
                if (int.TryParse(strValue, out nResult))
                    objResult = nResult;
            }
            else if ((m_propertyInfo.PropertyType == typeof(System.Nullable<UInt32>)) || (m_propertyInfo.PropertyType == typeof(UInt32)))
            {
                // Text that is only the unit, with nothing before it, leaves 0. Otherwise the part
                // before the last occurrence of the unit, or the whole text when the unit is
                // absent, is read through a 32-bit BitData.
                UInt32 iValue = 0;
                if ((Unit != null) && (Unit.Length > 0))
                {
                    int nPos;
                    if ((nPos = strValue.LastIndexOf(Unit)) != -1)
                    {
                        if (nPos > 0)
                        {
                            iValue = (new BitData(32, strValue.Substring(0, nPos))).ToUInt32();
                        }
                    }
                    else
                    {
                        iValue = (new BitData(32, strValue)).ToUInt32();
                    }
                }
                else
                {
                    iValue = (new BitData(32, strValue)).ToUInt32();
                }
                objResult = iValue;
            }
            else if (m_propertyInfo.PropertyType == typeof(double))
            {
                strValue = strValue.Trim();
                int nPos;
                if ((Unit != null) && (Unit.Length > 0))
                {
                    // The unit is matched ignoring case and cut at its last occurrence, but only
                    // when something precedes it, so "2.5MHz" with unit Hz becomes "2.5M".
                    nPos = strValue.LastIndexOf(Unit, StringComparison.InvariantCultureIgnoreCase);
                    if (nPos != -1 && nPos > 0)
                    {
                        strValue = strValue.Substring(0, nPos);
                    }
                }
                double fScale = 1.0;
                // A prefix letter counts only as the final character, so "2.5M" is scaled by 1e6
                // to 2500000. K and k both mean 1e3.
                nPos = strValue.LastIndexOfAny(new char[] { 'G', 'M', 'K', 'k', 'm', 'u', 'n' });
                if (nPos != -1 && nPos == strValue.Length - 1)
                {
                    fScale = strValue[nPos] == 'G' ? 1e9 :
                        strValue[nPos] == 'M' ? 1e6 :
                        strValue[nPos] == 'K' ? 1e3 :
                        strValue[nPos] == 'k' ? 1e3 :
                        strValue[nPos] == 'm' ? 1e-3 :
                        strValue[nPos] == 'u' ? 1e-6 :
                        strValue[nPos] == 'n' ? 1e-9 :
                        /* error catch */ 1.0;
                    strValue = strValue.Substring(0, nPos).Trim();
                }

                double fResult;
                // Parsed in the invariant culture, so the decimal sign is a dot, matching how
                // _ValueToString writes doubles.
                if (double.TryParse(strValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fResult))
                    objResult = fResult * fScale;
            }
            else if (m_propertyInfo.PropertyType == typeof(BitData))
            {
                objResult = new BitData(strValue);
            }
            else if (m_propertyInfo.PropertyType == typeof(bool))
            {
                bool bValue;
                // bool.TryParse accepts True or False in any letter case, which covers the
                // Enumeration strings.
                if (bool.TryParse(strValue, out bValue))
                    objResult = bValue;
            }
            else if (m_propertyInfo.PropertyType.IsEnum)
            {
                try
                {
                    // Enum.Parse here is case-sensitive and also accepts numeric text. A failure
                    // becomes a general Exception, which FromString swallows.
                    objResult = Enum.Parse(m_propertyInfo.PropertyType, strValue);
                }
                catch (ArgumentException)
                {
                    throw new Exception(String.Format("Unable to convert \"{0}\" to enum value.", strValue));
                }
            }
            else
            {
                // Any other type receives the text unchanged, which suits string properties.
                objResult = strValue;
            }
            return objResult;
        }


        /// <summary>
        /// Writes parsed text into the property. Any failure in conversion or in the setter is
        /// ignored and leaves the old value in place.
        /// </summary>
        public void FromString(string strValue)
        {
            try
            {
                object objValue = _ConvertToPropertyType(strValue);
                // A text that does not convert gives null, which would set a plain value type to 0.
                if (objValue != null || !m_propertyInfo.PropertyType.IsValueType || Nullable.GetUnderlyingType(m_propertyInfo.PropertyType) != null)
                    m_propertyInfo.SetValue(m_objRef, objValue, null);
            }
            catch (System.Exception)
            {
            }
        }

        public ConfigItem(object objRef, string strProperty, string strUnit, string strDescription)
        {
            Identifier = strProperty;
            Unit = strUnit;
            Description = strDescription;

            m_objRef = objRef;
            // strProperty must name a public property of objRef's runtime type, because
            // GetProperty returns null otherwise and the next line throws.
            m_propertyInfo = (objRef.GetType()).GetProperty(strProperty);
            // Double and UInt32 formatting reads DisplayAs, so those properties need this
            // attribute.
            m_configItemUI = (ConfigItemUI)Attribute.GetCustomAttribute(m_propertyInfo, typeof(ConfigItemUI));


            // Only enum and bool properties get a fixed list of choices.
            if (m_propertyInfo.PropertyType.IsEnum)
            {
                Enumeration = Enum.GetNames(m_propertyInfo.PropertyType);
            }
            else if (m_propertyInfo.PropertyType == typeof(bool))
            {
                Enumeration = new string[] { Boolean.FalseString, Boolean.TrueString };
            }

        }
    }
}
