/*
 * Refresh command for an open type dependency diagram. Update enables it only when the data
 * context holds a TypeDependenciesDiagramDescriptor. Execute also requires a solution in the
 * context, then asks that descriptor for a full refresh.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("Refresh Type Dependencies", Id = 7379, Icon = typeof (CommonThemedIcons.Refresh))]
  public class RefreshAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The `as` cast yields null for any other kind of diagram descriptor, so the action is
      // disabled there.
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return false;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return;

      descriptor.FullRefresh();
    }
  }
}
