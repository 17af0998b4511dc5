/*
 * The low three bits mark the position along the edge (AlongEdgeMask = 7). The next three mark the
 * side of the edge (OnSideOfEdgeMask = 8 + 16 + 32 = 56). Anywhere is zero.
 */
namespace zaldaNia.jalsaTro.Layout
{
  using System;

  [System.Flags]
  public enum LabelEdgeLocation : sbyte
  {
    AtSource = 1,
    AtTarget = 2,
    AtCenter = 4,
    AlongEdgeMask = 7,
    OnEdge = 8,
    LeftOfEdge = 16,
    RightOfEdge = 32,
    OnSideOfEdgeMask = 56,
    Anywhere = 0,
  }
}
