/*
 * Enum with two cases, Connection and ModifyNode, for connection kinds.
 */
namespace Pathfinding
{
  public enum ConnectionType
  {
    Connection,
    ModifyNode,
  }
}
