/*
 * Adds to an open architecture diagram the modules that depend on the selected projects. Update
 * enables the action only when the data context holds a solution, a diagram descriptor and a
 * selection with at least one IProject. Execute reads the same three values again and requires the
 * descriptor to be an ArchitectureGraphDescriptor. It then expands the selection through
 * ArchitectureGraphUtil.GetAllProjectsInside and passes the resulting list to
 * AddDependentSaveCurrent.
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
  [Action("Add Dependent Modules", Id = 2562)]
  public class AddDependentAction : IExecutableAction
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

      // Elements that are not IProject are ignored, so a selection with no project disables the
      // action.
      var projects = elements.OfType<IProject>().ToList();
      return projects.Any();
    }


    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;

      // The as-cast yields null for any other descriptor type, and Execute then returns without
      // touching the graph.
      var graph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graph == null)
        return;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements == null)
        return;

      // The list comes from the descriptor, solution and raw selection together, not just from the
      // IProject filter that Update used.
      List<IProject> projects = ArchitectureGraphUtil.GetAllProjectsInside(graph, solution, elements);
      graph.AddDependentSaveCurrent(projects);
    }
  }
}
