/*
 * Toolbar action that fully reloads a type dependency diagram. Update enables it only when the
 * data context carries a TypeDependenciesDiagramDescriptor, and Execute repeats that check, plus a
 * solution check, before calling FullRefresh on the descriptor.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("Refresh Type Dependencies", Icon = typeof (CommonThemedIcons.Refresh), Id = 7379)]
  [ZoneMarker(typeof(IUIInteractiveEnvZone))]
  public class RefreshAction : IExecutableAction
  {
    /// <summary>
    /// The cast yields null for any other diagram kind, and also when no diagram is in context, so
    /// the action is then disabled.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return false;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The solution is fetched only as a guard; Execute does nothing outside an open solution.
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
