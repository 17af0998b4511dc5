/*
 * Flags enum choosing whether an angle is absolute or relative to the edge flow.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum AngleReference : sbyte
  {
    Absolute = 1,
    RelativeToEdgeFlow = 2,
  }
}
