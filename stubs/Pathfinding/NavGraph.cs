// Replacement of the pathfinding library's NavGraph: only the type, for OnGraphDelegate.
namespace Pathfinding
{
    public class NavGraph
    {
    }
}
