/*
 * Enum choosing the Manhattan, DiagonalManhattan or Euclidean heuristic, or None.
 */
namespace Pathfinding
{
  public enum Heuristic
  {
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None,
  }
}
