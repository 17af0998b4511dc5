using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Parser {
  /// <summary>
  /// Creates graph elements while parsing.
  /// </summary>
  public interface IElementFactory {
    /// <summary>Creates a node.</summary>
    [NotNull]
    INode CreateNode([NotNull] IParseContext context);
    /// <summary>Creates an edge.</summary>
    [NotNull]
    IEdge CreateEdge([NotNull] IParseContext context, [NotNull] INode sourceNode, [CanBeNull] IPort sourcePort, [NotNull] INode targetNode, [CanBeNull] IPort targetPort);
    /// <summary>Creates a port.</summary>
    [NotNull]
    IPort CreatePort([NotNull] IParseContext context, [NotNull] IPortOwner portOwner);
  }
}
