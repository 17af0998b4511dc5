using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Information about a node on a page.
  /// </summary>
  public interface IPageNodeInfo
  {
    Node RepresentedNode { get; }

    int PageNo { get; }

    /// <summary>
    /// Type is a NodeType here, while IPageEdgeInfo.Type is a MultipageNodeType.
    /// </summary>
    NodeType Type { get; }

    object Id { get; }

    Node ReferencingNode { get; }
  }
}
