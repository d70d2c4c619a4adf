/*
 * Continuity result bit flags; GOOD is zero, meaning no flag is set.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;

    [Flags]
    public enum ETdiTdoContinuity
    {
        GOOD = 0x0,
        OPEN = 0x1,
        SHORT = 0x2,
        INVERTED = 0x4,
        CORRUPTION = 0x8
    }
}
