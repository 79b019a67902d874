/*
 * Callback type with no parameters and no return value.
 */
namespace Pathfinding
{
  public delegate void OnVoidDelegate();
}
