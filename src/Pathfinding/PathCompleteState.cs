/*
 * Enum of four path outcomes: not calculated, error, complete, partial.
 */
namespace Pathfinding
{
  public enum PathCompleteState
  {
    NotCalculated,
    Error,
    Complete,
    Partial,
  }
}
