/*
 * Callback type that receives one NavGraph and returns nothing.
 */
namespace Pathfinding
{
  public delegate void OnGraphDelegate(NavGraph graph);
}
