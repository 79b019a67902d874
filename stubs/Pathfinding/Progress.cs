// Replacement of the pathfinding library's Progress: only the type, for OnScanStatus.
namespace Pathfinding
{
    public struct Progress
    {
    }
}
