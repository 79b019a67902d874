/*
 * Callback type that receives a Progress value and returns nothing.
 */
namespace Pathfinding
{
  public delegate void OnScanStatus(Progress progress);
}
