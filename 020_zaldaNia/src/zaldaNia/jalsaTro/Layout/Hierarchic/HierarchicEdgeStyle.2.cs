/*
 * Signed-byte edge style for hierarchic layout; Polyline is the zero default.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic
{
  public enum HierarchicEdgeStyle : sbyte
  {
    Polyline = 0,
    Orthogonal = 1,
  }
}
