/*
 * Lists the three transport kinds with fixed values 0, 1 and 2.
 */
namespace Intel.DAL.Services.TargetTopology
{
    public enum ETransportType
    {
        XDP = 0,
        CCA = 1,
        DBC = 2
    }
}
