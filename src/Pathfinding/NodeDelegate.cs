/*
 * Callback type that receives one GraphNode and returns nothing.
 */
namespace Pathfinding
{
  public delegate void NodeDelegate(GraphNode node);
}
