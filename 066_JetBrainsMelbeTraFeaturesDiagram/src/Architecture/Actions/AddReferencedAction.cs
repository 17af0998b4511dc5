/*
 * Adds to an open architecture diagram the modules that the selected projects reference. Update
 * enables the action only when the data context holds a solution, a diagram descriptor and a
 * selection with at least one IProject. Execute repeats those lookups and requires an
 * ArchitectureGraphDescriptor. It then collects projects through
 * ArchitectureGraphUtil.GetAllProjectsInside and passes them to AddReferencedSaveCurrent.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Add Referenced Modules", Id = 2561)]
  public class AddReferencedAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;

      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (graph == null)
        return false;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements == null)
        return false;

      // Only IProject elements count here; a selection without one leaves the action disabled.
      var projects = elements.OfType<IProject>().ToList();
      return projects.Any();
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      // A descriptor of another type casts to null and makes Execute return with the graph
      // unchanged.
      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements == null)
        return;

      // The projects are gathered from the descriptor, solution and full selection rather than
      // from the IProject filter seen in Update.
      List<IProject> projects = ArchitectureGraphUtil.GetAllProjectsInside(graph, solution, elements);
      graph.AddReferencedSaveCurrent(projects);
    }
  }
}
