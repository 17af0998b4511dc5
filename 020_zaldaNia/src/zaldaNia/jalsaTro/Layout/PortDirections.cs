/*
 * Combinable flags for the four sides and four directions relative to the flow.
 */
using System;

namespace zaldaNia.jalsaTro.Layout
{
  [Flags]
  public enum PortDirections : int
  {
    North = 1,
    East = 4,
    West = 8,
    South = 2,
    WithTheFlow = 16,
    AgainstTheFlow = 32,
    LeftInFlow = 64,
    RightInFlow = 128,
    /// <summary>
    /// 255 is the sum of all eight flags above.
    /// </summary>
    Any = 255
  }
}
