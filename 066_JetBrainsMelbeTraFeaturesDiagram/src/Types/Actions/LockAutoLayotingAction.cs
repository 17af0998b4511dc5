/*
 * Checkable toggle for LayoutingLocked on a type dependencies diagram. It is always visible, and
 * disabled and unchecked when the context holds no such descriptor. The check mark mirrors the
 * flag, and Execute inverts it.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public class LockAutoLayotingAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      presentation.Visible = true;
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
      {
        presentation.Checked = false;
        return false;
      }
      presentation.Checked = diagramDescriptor.LayoutingLocked;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
        return;

      diagramDescriptor.LayoutingLocked = !diagramDescriptor.LayoutingLocked;
    }
  }
}
