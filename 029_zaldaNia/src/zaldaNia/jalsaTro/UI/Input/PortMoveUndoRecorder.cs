using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Records the move of a port during a drag as one undo unit of the graph: the graph's own units
  /// of the drag are gathered in a transaction that ends as one unit, or is dropped, with the port
  /// put back where it was, when the drag is cancelled.
  /// </summary>
  internal sealed class PortMoveUndoRecorder
  {
    private readonly IGraph graph;
    private readonly IPort port;
    private readonly IPortLocationModelParameter oldParameter;
    private readonly ITransaction transaction;
    private IPortLocationModelParameter newParameter;

    private PortMoveUndoRecorder(IGraph graph, IPort port)
    {
      this.graph = graph;
      this.port = port;
      oldParameter = newParameter = port.LocationModelParameter;
      transaction = graph.CreateUndoUnit("Undo Move Port", "Redo Move Port");
    }

    /// <summary>
    /// Starts recording the move of the dragged end of <paramref name="edge"/> (its source port if
    /// <paramref name="sourceEnd"/>); null when the context holds no graph.
    /// </summary>
    [CanBeNull]
    public static PortMoveUndoRecorder Create([NotNull] IInputModeContext context, [NotNull] IPoint location, bool sourceEnd, [NotNull] IEdge edge, bool portMoves)
    {
      return Create(context, sourceEnd ? edge.SourcePort : edge.TargetPort, portMoves);
    }

    /// <summary>
    /// Starts recording the move of <paramref name="port"/>; null when the context holds no graph.
    /// </summary>
    [CanBeNull]
    public static PortMoveUndoRecorder Create([NotNull] IInputModeContext context, [NotNull] IPort port, bool portMoves)
    {
      IGraph graph = context.GetGraph();
      return graph == null || port == null ? null : new PortMoveUndoRecorder(graph, port);
    }

    /// <summary>Follows the port's current location parameter.</summary>
    public void Update()
    {
      newParameter = port.LocationModelParameter;
    }

    /// <summary>Puts the port back where it was before the drag and drops what was recorded.</summary>
    public void Cancel()
    {
      Update();
      if (newParameter != oldParameter && graph.Contains(port))
      {
        graph.SetPortLocationParameter(port, oldParameter);
      }
      transaction.Cancel();
    }

    /// <summary>Adds the drag's move to the graph's undo engine as one unit that undoes and redoes it.</summary>
    public void Commit()
    {
      transaction.End();
    }
  }
}
