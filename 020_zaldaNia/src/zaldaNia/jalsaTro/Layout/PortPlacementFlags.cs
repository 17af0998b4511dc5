/*
 * Same bit layout as EdgeEndPlacementFlags; for example, ThreeCenter = Scenter + Center + Tcenter
 * = 64 + 128 + 256 = 448.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum PortPlacementFlags
  {
    Shead = 1,
    Head = 2,
    Thead = 4,
    Stail = 8,
    Tail = 16,
    Ttail = 32,
    Scenter = 64,
    Center = 128,
    Tcenter = 256,
    TwoPos = 18,
    Centered = 128,
    SixPos = 63,
    ThreeCenter = 448,
  }
}
