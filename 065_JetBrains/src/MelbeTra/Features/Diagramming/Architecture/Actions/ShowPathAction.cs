/*
 * Menu action that shows the path behind one selected ModulesPathEdge on the architecture diagram.
 * Update and Execute run the same checks: a solution and an ArchitectureGraphDescriptor must be in
 * the data context, and the selection must be exactly one element that is a ModulesPathEdge.
 * Execute then hands that edge to the descriptor's ShowPath.
 */
using System.Linq;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Path", Id = 2553)]
  public class ShowPathAction : JetBrains.Application.UI.ActionsRevised.Menu.IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(JetBrains.ProjectModel.DataContext.ProjectModelDataConstants.SOLUTION);
      if(solution == null)
        return false;

      var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if(diagramDescriptor == null)
        return false;

      var selectedElements = diagramDescriptor.ArchitectureJalsaTroWrapper.GetSelectedElements();
      // Checking the count first means SingleOrDefault below sees exactly one element, so it
      // cannot throw on multiple items.
      if(selectedElements.Count != 1)
        return false;


      // A single selected node, or an edge of another type, fails this cast and disables the
      // action.
      var edge = selectedElements.SingleOrDefault() as ModulesPathEdge;
      if(edge == null)
        return false;
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(JetBrains.ProjectModel.DataContext.ProjectModelDataConstants.SOLUTION);
      if(solution == null)
        return;

      var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if(diagramDescriptor == null)
        return;

      var selectedElements = diagramDescriptor.ArchitectureJalsaTroWrapper.GetSelectedElements();
      if(selectedElements.Count != 1)
        return;

      var edge = selectedElements.SingleOrDefault() as ModulesPathEdge;
      if(edge == null)
        return;

      // The solution is only tested for presence, and ShowPath receives just the edge.
      diagramDescriptor.ShowPath(edge);
    }
  }
}
