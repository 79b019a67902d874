/*
 * Enum of seven graph debug modes: Areas, G, H, F, Penalty, Connections, Tags.
 */
namespace Pathfinding
{
  public enum GraphDebugMode
  {
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags,
  }
}
