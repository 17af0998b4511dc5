/*
 * Toggles whether an architecture diagram shows possible paths. Update makes the action available
 * only when the context holds a solution and an architecture graph descriptor whose view graph
 * reports HasAnyPath, and it shows the current setting as the check mark. Execute flips that
 * setting.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Resources;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Possible Paths", Icon = typeof(DiagrammingThemedIcons.PossiblePaths), Id = 2557)]
  public class ShowPossiblePathsAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return false;

      var show = graph.ViewGraph.HasAnyPath;
      if (!show)
        return false;

      presentation.Checked = graph.ShowPossiblePaths;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return;

      // Execute checks only that a graph descriptor is present; it does not check again for a
      // solution or for HasAnyPath.
      graph.ShowPossiblePaths = !graph.ShowPossiblePaths;
    }
  }
}
