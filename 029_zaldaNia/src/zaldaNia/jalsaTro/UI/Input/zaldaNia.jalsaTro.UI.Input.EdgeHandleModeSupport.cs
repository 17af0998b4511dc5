using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Input {
  /// <summary>
  /// A <see cref="IHandleSource"/> implementation for edges.
  /// </summary>
  public class EdgePortHandleProvider : IHandleSource, IEdgeHandleProvider {
    /// <summary>
    /// The underlying graph.
    /// </summary>
    protected readonly Model.onspoh graph;
    /// <summary>
    /// The edge.
    /// </summary>
    protected readonly Model.IEdge edge;

    /// <summary>
    /// Initializes a new instance of the <see cref="EdgePortHandleProvider"/> class.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="edge">The edge.</param>
    public EdgePortHandleProvider([zaldaNia.Support.Annotations.CanBeNull] Model.onspoh graph, [zaldaNia.Support.Annotations.NotNull] Model.IEdge edge) {
      this.graph = graph;
      this.edge = edge;
    }

    /// <summary>
    /// Get handles being used to handle <see cref="Model.IEdge"/> instances. If the style has an
    /// <see cref="IHandleSource"/> defined itself, that style is asked for its handles. In addition
    /// endpoint handles are created for the <see cref="edge"/>.
    /// </summary>
    /// <param name="inputModeContext">Context for the handles' creation.</param>
    /// <returns>Collection of all handles of the edge style itself plus possibly handles
    /// for the endpoints of the edge.</returns>
    public virtual System.Collections.Generic.ICollection<IHandle> GetHandles([zaldaNia.Support.Annotations.NotNull] IInputModeContext inputModeContext) {
      // Starts with room for the two endpoint handles; any handles from the style's own source
      // grow the list past that.
      System.Collections.Generic.List<IHandle> handles = new System.Collections.Generic.List<IHandle>(2);
      zaldaNia.Support.sgeaapa context = edge.Style.Renderer.GetContext(
        edge, edge.Style
      );
      // Handles supplied by the edge style come before the endpoint handles, so the source end and
      // target end handles always sit at the end of the list.
      IHandleSource hp = context.Get<IHandleSource>();
      if (hp != null) {
        handles.AddRange(hp.GetHandles(inputModeContext));
      }
      // A null result from an override of CreatePortHandle is skipped, so an override can turn off
      // one end by returning null.
      IHandle handle = CreatePortHandle(graph, edge, true); 
      if (handle != null) {
        handles.Add(handle);
      }
      handle = CreatePortHandle(graph, edge, false); 
      if (handle != null) {
        handles.Add(handle);
      }
      return handles;
    }

    /// <summary>
    /// Create an <see cref="IHandle"/> instance to move an endpoint of the
    /// <see cref="edge"/> around.
    /// </summary>
    /// <param name="graph">The graph.</param>
    /// <param name="edge">The edge.</param>
    /// <param name="sourcePort">Whether the <paramref name="edge"/>'s source port or target port is modified.</param>
    /// <returns>A new handle instance for the end given by <paramref name="sourcePort"/>.</returns>
    protected virtual IHandle CreatePortHandle([zaldaNia.Support.Annotations.CanBeNull] Model.onspoh graph, [zaldaNia.Support.Annotations.NotNull] Model.IEdge edge, bool sourcePort) {
      // The graph may be null here, since the constructor accepts a null graph and passes it on
      // unchanged.
      return new fietdhfeaekjfqpccefk(graph, edge, sourcePort);
    }

    /// <summary>
    /// This explicit implementation uses the graph given to the constructor, not anything from the
    /// context argument, so both paths make the same handle for the same end.
    /// </summary>
    IHandle IEdgeHandleProvider.GetEdgeHandle(
      [zaldaNia.Support.Annotations.NotNull]  IInputModeContext context,
      [zaldaNia.Support.Annotations.NotNull]  Model.IEdge edge,
      bool sourceHandle) 
    {
      return CreatePortHandle(graph, edge, sourceHandle); 
    }
  }
}
