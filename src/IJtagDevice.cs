/*
 * Read-only view of a JTAG device that both PNodeTap and PNodeTapSelect implement, so callers can
 * read IR length, position, access state and selects the same way.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System.Collections.Generic;

    public interface IJtagDevice
    {
        uint IrLength { get; }
        uint? Idcode { get; }
        uint TapPosition { get; }
        ITapAccessor TapAccessor { get; }
        bool IsAccessible { get; } //Replaces IsSerialized
        bool IsVirtual { get; }
        string Stepping { get; }
        string DeviceType { get; }
        bool IsVerifiedTap { get; }
        List<PNodeTapSelect> TapSelects { get; }
    }
}
