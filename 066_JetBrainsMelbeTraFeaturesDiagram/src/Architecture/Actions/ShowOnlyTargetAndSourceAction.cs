/*
 * Narrows the architecture diagram to the sources and targets of the selected edges, via
 * ShowOnlySourcesAndTargetsOfSelectedEdges on the viewer's ArchitectureGraphDescriptor. Update
 * reads the selection from ArchitectureJalsaTroWrapper. It enables the entry only when that
 * selection is non-empty and made up entirely of diagram edges.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Only Target and Source", Id = 2558)]
  public class ShowOnlyTargetAndSourceAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return false;

      var selection = graphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedElements();
      if (selection.IsEmpty()) return false;

      // Each element must be an IDiagramGraphEdge, and the first one that is not disables the
      // entry. For example, two selected edges give numEdges 2 and the plural text, while one edge
      // plus one node returns false.
      var numEdges = 0;
      foreach (var elem in selection)
      {
          if (!(elem is IDiagramGraphEdge)) return false;
          numEdges++;
      }
      if (numEdges > 1) presentation.Text = "Show Only Sources And Targets";

      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return;

      graphDescriptor.ShowOnlySourcesAndTargetsOfSelectedEdges(solution);
    }
  }
}
