/*
 * Provides the Redo command for diagrams. It is enabled only when a descriptor exists and its undo
 * helper has at least one redo entry. Executing it fires the incoming side of the wrapper's
 * RedoEvent instead of calling the undo helper directly.
 */
using JetBrains.Annotations;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Actions;
using zaldaNia.jalsaTro.UI;

namespace JetBrains.Diagramming.Actions
{
  [Action("RedoGraph", "Redo (Ctrl+Y)", Id = 2556, Icon = typeof(CommonThemedIcons.Redo))]
  public class RedoActionHandler : IExecutableAction
  {
    public bool Update(IDataContext context, [NotNull] ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      // Both conditions are checked, so a diagram with an empty redo stack shows the command
      // disabled.
      return descriptor != null && descriptor.UndoHelper.CanRedo;
    }

    public void Execute(IDataContext context, [NotNull] DelegateExecute nextExecute)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (descriptor == null)
        return;

      descriptor.JalsaTroWrapper.RedoEvent.FireIncoming();
    }
  }
}
