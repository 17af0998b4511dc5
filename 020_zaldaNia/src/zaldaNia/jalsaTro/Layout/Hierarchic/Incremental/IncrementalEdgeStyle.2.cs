/*
 * Edge style for incremental layout. Orthogonal is the zero default, Octilinear is 1 and Polyline
 * is 2.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
  using System;

  [System.Flags]
  public enum IncrementalEdgeStyle : sbyte
  {
    Orthogonal = 0,
    Octilinear = 1,
    Polyline = 2,
  }
}
