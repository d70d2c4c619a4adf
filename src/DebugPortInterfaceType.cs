/*
 * Lists the kinds of debug port interface, with fixed values 0 to 5.
 */
namespace Intel.DAL.Services.TargetTopology
{
    public enum DebugPortInterfaceType
    {
        JtagChain0 = 0,
        JtagChain1 = 1,
        I2C = 2,
        OBS = 3,
        Pins = 4,
        DebugPort = 5,
    }
}
