// Replacement of the pathfinding library's GraphNode: only the type, for NodeDelegate.
namespace Pathfinding
{
    public class GraphNode
    {
    }
}
