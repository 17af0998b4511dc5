using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Multipage
{
  /// <summary>
  /// Maps the elements of a multi-page layout to their information.
  /// </summary>
  public interface IMultipageMapping
  {
    IPageNodeInfo GetPageNodeInfo(Node n);

    IPageEdgeInfo GetPageEdgeInfo(Edge e);

    /// <summary>
    /// Node labels map to IIdentifiable and edge labels to IEntityIdentity. Both expose only an
    /// object Id.
    /// </summary>
    IIdentifiable GetIdentity(INodeLabelLayout nll);

    IEntityIdentity GetEntityIdentity(IEdgeLabelLayout ell);
  }
}
