/*
 * Toggles ShowPossiblePaths on the architecture diagram's ArchitectureGraphDescriptor. Update
 * offers the entry only when a solution is open and the view graph reports HasAnyPath, and it sets
 * the check mark from the current ShowPossiblePaths value. Execute flips that value without
 * checking for a solution.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Diagramming.DefaultImpl;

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
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return false;
      // When HasAnyPath is false, the entry is hidden whatever the current ShowPossiblePaths value
      // is.
      var hasAnyPath = graphDescriptor.ViewGraph.HasAnyPath;
      if (!hasAnyPath) return false;

      presentation.Checked = graphDescriptor.ShowPossiblePaths;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return;

      graphDescriptor.ShowPossiblePaths = !graphDescriptor.ShowPossiblePaths;
    }
  }
}
