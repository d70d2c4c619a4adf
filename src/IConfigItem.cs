namespace Intel.DAL.Services.TargetTopology
{
    public interface IConfigItem
    {
        /// <summary>
        /// returns the identifier of the config item
        /// </summary>
        string Identifier { get; }
        /// <summary>
        /// returns the enumeration array of the config item
        /// </summary>
        string[] Enumeration { get; }
        string Unit { get; }
        string Description { get; }
        string Minimum { get; }
        string Maximum { get; }

        /// <summary>
        /// This returns up to iCount values between the two bounds.
        /// </summary>
        string[] FindValues(string strStart, string strEnd, int iCount);
        string FindValue(string strStart);

        /// <summary>
        /// This redeclares object.ToString so that implementers must give the value's text form;
        /// FromString is its inverse.
        /// </summary>
        string ToString();
        void FromString(string strValue);
    }

}
