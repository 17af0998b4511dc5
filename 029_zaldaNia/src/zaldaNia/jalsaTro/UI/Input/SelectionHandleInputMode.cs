using System.Collections.Generic;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Keeps the handles of the selected bends (a bend's own <see cref="IHandle"/>; the other items'
  /// handles come from their handle sources and providers) that the editor's handle mode drags.
  /// </summary>
  internal sealed class SelectionHandleInputMode : SelectionHandlesProvider<IModelItem>
  {
    public SelectionHandleInputMode(ISelectionModel<IModelItem> selection, GraphEditorInputMode inputMode)
      : base(selection, inputMode)
    {
    }

    protected override IEnumerable<IHandle> GetHandles(IInputModeContext context, IModelItem item)
    {
      var handle = item is IBend ? item.Lookup(typeof(IHandle)) as IHandle : null;
      return handle != null ? new[] { handle } : null;
    }
  }
}
