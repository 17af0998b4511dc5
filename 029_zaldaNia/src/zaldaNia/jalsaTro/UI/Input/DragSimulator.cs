using zaldaNia.Canvas.Input;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Brackets a move of nodes and bends that a stripe gesture makes with the calls a drag of the items would make,
  /// so the orthogonal edge editing of the context keeps the attached edges orthogonal: <see cref="Prepare"/> before
  /// the position handlers are initialized, <see cref="Initialize"/> after, then <see cref="Finish"/> or
  /// <see cref="Cancel"/>. It does nothing when the context has no orthogonal edge editing or when a drag already
  /// runs it.
  /// </summary>
  internal sealed class DragSimulator
  {
    private OrthogonalEdgeEditingInputMode edgeEditing;

    public void Prepare(IInputModeContext context)
    {
      OrthogonalEdgeEditingInputMode editing = LookupExtensions.Get<OrthogonalEdgeEditingInputMode>(context);
      edgeEditing = editing != null && !editing.IsInitializing && !editing.IsInitialized ? editing : null;
      if (edgeEditing != null) edgeEditing.InitializeDrag(context);
    }

    public void Initialize(IInputModeContext context)
    {
      if (edgeEditing != null) edgeEditing.FinishInitialization();
    }

    public void Finish(IInputModeContext context)
    {
      if (edgeEditing != null) edgeEditing.DragFinished();
      edgeEditing = null;
    }

    public void Cancel(IInputModeContext context)
    {
      if (edgeEditing != null) edgeEditing.CancelDrag();
      edgeEditing = null;
    }
  }
}
