using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Standard implementation of the <see cref="IEdgeHandleProvider"/> interface.
  /// </summary>
  /// <remarks>
  /// You are free to implement <see cref="IEdgeHandleProvider" /> yourself or use and derive
  /// from this class to retrieve the handles of an edge and the handles of its ports.
  /// </remarks>
  public class EdgePortHandleProvider
    : IHandleSource, IEdgeHandleProvider
  {

    /// <summary>
    /// The graph that contains the <see cref="EdgePortHandleProvider.edge" />
    /// that this instance provides the handles for.
    /// </summary>
    protected readonly IGraph graph;

    /// <summary>
    /// The edge that this instance provides the handles for.
    /// </summary>
    protected readonly IEdge edge;

    /// <summary>
    /// Instantiates a new default provider that acquires port handles for the given
    /// <paramref name="edge" />.
    /// </summary>
    /// <param name="graph">
    /// The optional graph that contains the given <paramref name="edge" />.
    /// </param>
    /// <param name="edge">The edge to create the port handles for.</param>
    public EdgePortHandleProvider([CanBeNull] IGraph graph, [NotNull] IEdge edge)
    {
      // The graph may be null; it is handed unchanged to every EdgePortHandle this instance
      // creates.
      this.graph = graph;
      this.edge = edge;
    }

    /// <summary>
    /// Gets handles to reconnect an edge.
    /// </summary>
    /// <remarks>
    /// By default this method will search the context of the edge's style renderer for an instance of <see cref="IHandleSource"/>.
    /// If present, its handles are included first. Additionally the
    /// results of calls to <see cref="CreatePortHandle"/> for the source and the target port will be included, too.
    /// </remarks>
    /// <param name="inputModeContext">The context for which the handles need to be available.</param>
    /// <returns>An enumerable collection of handles for the edge.</returns>
    public virtual ICollection<IHandle> GetHandles([NotNull] IInputModeContext inputModeContext)
    {
      // The capacity of two fits the usual source and target handles; renderer handles simply grow
      // the list.
      var result = new List<IHandle>(2);

      // Assumes the edge has a style with a renderer; a null style or renderer throws here rather
      // than yielding no handles.
      var renderContext = edge.Style.Renderer.GetContext(edge, edge.Style);
      var renderHandleProvider = renderContext.Get<IHandleSource>();
      if (renderHandleProvider != null) {
        // Renderer handles come first, so they precede the port handles in the returned order.
        result.AddRange(renderHandleProvider.GetHandles(inputModeContext));
      }
      // Overrides of CreatePortHandle may return null to suppress a terminal handle; such results
      // are skipped.
      var sourceHandle = CreatePortHandle(graph, edge, true);
      if (sourceHandle != null) {
        result.Add(sourceHandle);
      }
      var targetHandle = CreatePortHandle(graph, edge, false);
      if (targetHandle != null) {
        result.Add(targetHandle);
      }

      return result;
    }

    /// <summary>
    /// Creates a new <see cref="IHandle"/> instance for the provided edge and port.
    /// </summary>
    /// <remarks>
    /// This method is used by the default implementation of <see cref="GetHandles"/>.
    /// </remarks>
    /// <param name="graph">
    /// The graph where the given <paramref name="edge" /> is part of.
    /// </param>
    /// <param name="edge">The edge for which a handle to a terminal should be retrieved.</param>
    /// <param name="sourcePort">Whether the source or target port should be used.</param>
    /// <returns>An instance of type <see cref="IHandle"/> for the edge.</returns>
    protected virtual IHandle CreatePortHandle([CanBeNull] IGraph graph, [NotNull] IEdge edge, bool sourcePort)
    {
      return new EdgePortHandle(graph, edge, sourcePort);
    }

    #region IEdgeHandleProvider Members
    /// <summary>
    /// Uses the graph passed to the constructor, not the context, so the handle is tied to that
    /// graph, which may be null.
    /// </summary>
    IHandle IEdgeHandleProvider.GetEdgeHandle(
        [NotNull] IInputModeContext context, 
        [NotNull] IEdge edge, 
        bool sourceHandle)
    {
      return CreatePortHandle(graph, edge, sourceHandle);
    }
    #endregion
  }
}
