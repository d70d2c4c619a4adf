/*
 * Bank bit flags; BankAB, BankCD and BankABCD are ORs of the single banks.
 */
namespace Intel.DAL.Services.TargetTopology
{
    using System;

    [Flags]
    public enum EObsBank
    {
        BankA = 0x1,
        BankB = 0x2,
        BankC = 0x4,
        BankD = 0x8,

        BankAB = 0x3,
        BankCD = 0xC,
        BankABCD = 0xF
    }
}
