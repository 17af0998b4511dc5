using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Information about an edge on a page.
  /// </summary>
  public interface IPageEdgeInfo
  {
    object Id { get; }

    /// <summary>
    /// Edges reuse MultipageNodeType for their type.
    /// </summary>
    MultipageNodeType Type { get; }

    Edge RepresentedEdge { get; }
  }
}
