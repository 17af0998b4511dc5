using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Bundles the changes of one stripe gesture (resize, reparent, added stripe) into one undo unit of the graph's
  /// undo manager: <see cref="Start"/> opens it, <see cref="Commit"/> closes it, <see cref="Cancel"/> drops it.
  /// Without an undo manager the changes are made all the same.
  /// </summary>
  internal sealed class UndoableStripeEdit
  {
    private readonly string undoName;
    private readonly string redoName;
    private ITransaction transaction;

    public UndoableStripeEdit(string undoName, string redoName)
    {
      this.undoName = undoName;
      this.redoName = redoName;
    }

    public void Start(IInputModeContext context)
    {
      IGraph graph = GraphExtensions.GetGraph(context);
      transaction = graph != null ? GraphExtensions.CreateUndoUnit(graph, undoName, redoName) : null;
    }

    public void Commit(IInputModeContext context)
    {
      if (transaction != null) transaction.End();
      transaction = null;
    }

    public void Cancel(IInputModeContext context)
    {
      if (transaction != null) transaction.Cancel();
      transaction = null;
    }
  }
}
