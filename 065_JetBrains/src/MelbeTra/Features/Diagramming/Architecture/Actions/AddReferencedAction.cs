/*
 * Backs the "Add Referenced Modules" menu action, the counterpart of the dependent-modules action
 * with the same checks. Update enables it when the context carries a solution, any diagram
 * descriptor and a selection containing at least one project. Execute needs the descriptor to be
 * an ArchitectureGraphDescriptor. It collects projects from the selection with
 * ArchitectureGraphUtil.GetAllProjectsInside and passes them to AddReferencedSaveCurrent.
 */
using System;
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Add Referenced Modules", Id = 2561)]
  public class AddReferencedAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution==null)
        return false;

      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor);
      if (diagramDescriptor == null)
        return false;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements == null)
        return false;
      
      // Non-project elements are filtered out only for this availability test; an empty result
      // disables the action.
      var projects = elements.OfType<IProject>().ToList();

      if (!projects.Any())
        return false;

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution==null)
        return;
      // A descriptor of another diagram kind makes the cast yield null, and Execute returns
      // without changing anything.
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor == null)
        return;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if (elements == null)
        return;

      // GetAllProjectsInside receives the raw selection, so folders and other elements are
      // resolved there rather than here.
      var projects = ArchitectureGraphUtil.GetAllProjectsInside (archGraphDescriptor, solution, elements);
      archGraphDescriptor.AddReferencedSaveCurrent(projects);
    }
  }
}
