/*
 * A checkable toggle for the LayoutingLocked flag of the type-dependency diagram descriptor found
 * in the data context. Update keeps the item visible, shows the flag as the check state, and
 * disables the item when no such diagram is present; Execute inverts the flag.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public class LockAutoLayotingAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      presentation.Visible = true;
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
      {
        presentation.Checked = false;
        return false;
      }

      presentation.Checked = descriptor.LayoutingLocked;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
      {
        return;
      }

      descriptor.LayoutingLocked = !descriptor.LayoutingLocked;
    }
  }
}
