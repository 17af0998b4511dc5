/*
 * Menu action that asks the ArchitectureGraphDescriptor to show only the sources and targets of
 * the edges selected on the diagram. Update requires a solution, such a descriptor and a non-empty
 * selection made up only of IDiagramGraphEdge items. Execute checks again only the solution and
 * the descriptor before delegating the work.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Diagramming.API;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Only Target and Source", Id = 2558)]
  public class ShowOnlyTargetAndSourceAction : JetBrains.Application.UI.ActionsRevised.Menu.IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if(solution == null)
        return false;
      var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if(diagramDescriptor == null)
        return false;
      var selectedElements = diagramDescriptor.ArchitectureJalsaTroWrapper.GetSelectedElements();
      if(selectedElements.IsEmpty())
        return false;
      var edgesCount = 0;
      // A single non-edge in the selection disables the action at once, so one edge plus one node
      // returns false.
      foreach(var node in selectedElements)
      {
        if(!(node is IDiagramGraphEdge)) 
          return false;
        edgesCount++;
      }

      // With two or more edges the label switches to the plural wording, while a single edge keeps
      // the existing text.
      if(edgesCount > 1) presentation.Text = "Show Only Sources And Targets";

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if(solution == null)
        return;
      var diagramDescriptor = context.GetData(JetBrains.Diagramming.DefaultImpl.DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if(diagramDescriptor == null)
        return;
      // Execute does not read the selection again, and only the solution is passed to the
      // descriptor.
      diagramDescriptor.ShowOnlySourcesAndTargetsOfSelectedEdges(solution);
    }

  }
}
