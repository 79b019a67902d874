/*
 * Enum of five path stages, Created through Returned, in declared order.
 */
namespace Pathfinding
{
  public enum PathState
  {
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned,
  }
}
