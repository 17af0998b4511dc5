using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Keeps the single handles of the selected items (a bend's own <see cref="IHandle"/>) that the
  /// editor's handle mode drags.
  /// </summary>
  internal sealed class SelectionHandleInputMode : SelectionHandlesProvider<IModelItem>
  {
    public SelectionHandleInputMode(ISelectionModel<IModelItem> selection, GraphEditorInputMode inputMode)
      : base(selection, inputMode)
    {
    }

    protected override IEnumerable<IHandle> GetHandles(IInputModeContext context, IModelItem item)
    {
      var handle = item.Lookup(typeof(IHandle)) as IHandle;
      return handle != null ? new[] { handle } : null;
    }
  }
}
