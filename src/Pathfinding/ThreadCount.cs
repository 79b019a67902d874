/*
 * Thread count enum: None is 0, One to Eight equal their values, and the negative values are
 * automatic modes.
 */
namespace Pathfinding
{
  public enum ThreadCount
  {
    AutomaticLowLoad = -1,
    AutomaticHighLoad = -2,
    None = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8,
  }
}
