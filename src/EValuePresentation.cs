namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// How a config item shows its value. Hex and AsHex are other names of eHex.
    /// </summary>
    public enum EValuePresentation
    {
        eDefault = 0,
        eHex = 1,
        Hex = eHex,
        AsHex = eHex,
        eDoubleSig3 = 2,
        eDoubleSig6 = 3,
        ProgressBar = 4,
        ComboDropDown = 5,
        ComboDropDownList = 6,
    }
}
