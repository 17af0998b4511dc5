using System.Collections.Generic;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Creates edges.
  /// </summary>
  public interface IEdgeFactory
  {
    /// <summary>
    /// Creates an edge between the given ports.
    /// </summary>
    [NotNull]
    IEdge CreateEdge([CanBeNull] IPort sourcePort, [CanBeNull] IPort targetPort);

    /// <summary>
    /// Creates an edge from the given dummy edge.
    /// </summary>
    [NotNull]
    IEdge CreateEdgeFromTemplate([NotNull] IEdge dummyEdge);

    /// <summary>
    /// Gets the dummy edge.
    /// </summary>
    [CanBeNull]
    IEdge GetDummyEdge();

    /// <summary>
    /// Gets the adjacent edges.
    /// </summary>
    [NotNull]
    IEnumerable<IEdge> GetAdjacentEdges(bool ignoreDirection);
  }
}
