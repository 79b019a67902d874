/*
 * Enum of three graph-update threading options: UnityThread, SeparateThread, SeparateAndUnityInit.
 */
namespace Pathfinding
{
  public enum GraphUpdateThreading
  {
    UnityThread,
    SeparateThread,
    SeparateAndUnityInit,
  }
}
