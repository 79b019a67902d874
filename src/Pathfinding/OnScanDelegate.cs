/*
 * Callback type that receives the AstarPath instance, returning nothing.
 */
namespace Pathfinding
{
  public delegate void OnScanDelegate(AstarPath script);
}
