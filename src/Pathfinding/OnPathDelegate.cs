/*
 * Callback type invoked with a Path object, returning nothing.
 */
namespace Pathfinding
{
  public delegate void OnPathDelegate(Path p);
}
