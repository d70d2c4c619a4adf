using System;

namespace Intel.DAL.Services.TargetTopology
{
    /// <summary>
    /// Marks a property that is offered as a config item, and how its value is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigItemUI : Attribute
    {
        public ConfigItemUI()
            : this(EValuePresentation.eDefault)
        {
        }

        public ConfigItemUI(EValuePresentation displayAs)
        {
            DisplayAs = displayAs;
        }

        public EValuePresentation DisplayAs { get; private set; }
    }
}
