/*
 * Enum of spring modes: compress and extend, compress only, extend only.
 */
namespace Pathfinding
{
  public enum LinearSpringMode
  {
    CompressExtend,
    CompressOnly,
    ExtendOnly,
  }
}
