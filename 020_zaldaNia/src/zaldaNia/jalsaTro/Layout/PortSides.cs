/*
 * Four compass bits and four flow-relative bits; Any = 255 sets all eight.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum PortSides
  {
    North = 1,
    East = 4,
    West = 8,
    South = 2,
    WithTheFlow = 16,
    AgainstTheFlow = 32,
    LeftInFlow = 64,
    RightInFlow = 128,
    Any = 255,
  }
}
