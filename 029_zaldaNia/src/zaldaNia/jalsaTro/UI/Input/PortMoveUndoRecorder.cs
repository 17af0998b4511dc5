using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Records the move of a port during a drag as one undo unit of the graph: the graph's own units
  /// of the drag are gathered in a transaction that ends as one unit, or is dropped when the drag is
  /// cancelled (the drag puts the port back itself before it cancels, as both of its callers do).
  /// </summary>
  internal sealed class PortMoveUndoRecorder
  {
    private readonly ITransaction transaction;

    private PortMoveUndoRecorder(IGraph graph)
    {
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
      return graph == null || port == null ? null : new PortMoveUndoRecorder(graph);
    }

    /// <summary>Follows the drag: the graph's units of each move gather in the transaction by themselves.</summary>
    public void Update()
    {
    }

    /// <summary>Drops what was recorded; the port is already back where it was.</summary>
    public void Cancel()
    {
      transaction.Cancel();
    }

    /// <summary>Adds the drag's move to the graph's undo engine as one unit that undoes and redoes it.</summary>
    public void Commit()
    {
      transaction.End();
    }
  }
}
