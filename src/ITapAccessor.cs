/*
 * Declares a contract for reporting accessibility and invalidating a given slave node.
 */
namespace Intel.DAL.Services.TargetTopology
{
    public interface ITapAccessor
    {
        bool IsAccessible { get; }
        void Invalidate(Node slave);
    }
}
