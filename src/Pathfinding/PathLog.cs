/*
 * Enum of five path logging settings, from None to OnlyErrors.
 */
namespace Pathfinding
{
  public enum PathLog
  {
    None,
    Normal,
    Heavy,
    InGame,
    OnlyErrors,
  }
}
