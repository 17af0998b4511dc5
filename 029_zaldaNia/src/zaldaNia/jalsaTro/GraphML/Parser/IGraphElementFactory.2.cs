/*
 * Creates nodes, edges and ports while a file is parsed. Every factory method is marked as never
 * returning null.
 */
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {

  /// <summary>
  /// Creates graph elements while parsing.
  /// </summary>
  public interface IGraphElementFactory {
    [NotNull]
    INode CreateNode([NotNull] IParseContext context);

    /// <summary>
    /// The source and target ports may be null, but both nodes are required.
    /// </summary>
    [NotNull]
    IEdge CreateEdge([NotNull] IParseContext context, [NotNull] INode sourceNode, [CanBeNull] IPort sourcePort,
                     [NotNull] INode targetNode, [CanBeNull] IPort targetPort);

    [NotNull]
    IPort CreatePort([NotNull] IParseContext context, [NotNull] IPortOwner portOwner);
  }
}
