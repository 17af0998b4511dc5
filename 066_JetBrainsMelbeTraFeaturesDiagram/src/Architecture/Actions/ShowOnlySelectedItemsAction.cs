/*
 * Restricts the architecture diagram's toolbox to the projects covered by the current
 * project-model selection. Update enables the entry only when a solution, an
 * ArchitectureGraphDescriptor and a selection containing at least one IProject are all present.
 * Execute repeats the null checks, expands the whole selection through GetAllProjectsInside and
 * passes the result to the toolbox's CheckProjects.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.Util;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("ShowOnlySelected", "Show Only Selected Modules", Id = 2547)]
  public class ShowOnlySelectedItemsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return false;
      var selectedElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (selectedElements == null) return false;

      // Any stops at the first project it finds; a selection made up only of non-project elements
      // leaves the entry disabled.
      return selectedElements.Any(element => element is IProject);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return;
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null) return;
      var selectedElements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (selectedElements == null) return;

      // The full selection is passed in, not just its IProject items, so GetAllProjectsInside
      // receives every selected element together with the solution.
      var projects =
        graphDescriptor.GetAllProjectsInside(
          solution,
          selectedElements);
      graphDescriptor.ToolboxDescriptor.CheckProjects(projects, true);
    }
  }
}
