/*
 * Combinable flag values; Always equals Mouse | Touch (1 | 2 = 3).
 */
using System;

namespace zaldaNia.Canvas.Input
{
  [Flags]
  public enum AutoScrollInputKinds
  {
      Never = 0,
      Mouse = 1,
      Touch = 2,
      Always = 3
  }
}
