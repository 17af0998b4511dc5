/*
 * Menu action for an architecture diagram that collects the projects inside the selected
 * project-model elements and checks them in the diagram's toolbox. Update enables the action only
 * when the data context holds a solution, an ArchitectureGraphDescriptor and a selection with at
 * least one IProject. Execute repeats the descriptor, solution and selection lookups and quietly
 * returns if any of them is null.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("ShowOnlySelected", "Show Only Selected Modules", Id = 2547)]
  public class ShowOnlySelectedItemsAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData<ISolution>(ProjectModelDataConstants.SOLUTION);
      if(solution == null)
        return false;

      var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if(diagramDescriptor == null)
        return false;

      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if(elements == null)
        return false;

      // A selection that has elements but no IProject among them leaves the action disabled, even
      // though Execute would accept it.
      return elements.Any(element => element is IProject);
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if(diagramDescriptor == null)
        return;
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if(solution == null)
        return;
      var elements = context.GetData(ProjectModelDataConstants.PROJECT_MODEL_ELEMENTS);
      if(elements == null)
        return;
      // All three values are passed on together, so the projects gathered depend on the descriptor
      // and solution as well as on the selected elements.
      var projects = ArchitectureGraphUtil.GetAllProjectsInside(diagramDescriptor, solution, elements);
      diagramDescriptor.ToolboxDescriptor.CheckProjects(projects, true);
    }


  }
}
