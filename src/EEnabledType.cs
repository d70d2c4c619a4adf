/*
 * Chooses which nodes to include: disabled ones, enabled ones, or all.
 */
namespace Intel.DAL.Services.TargetTopology
{
    public enum EEnabledType
    {
        DISABLED_NODES = 0,
        ENABLED_NODES = 1,
        ALL_NODES = 2
    }
}
