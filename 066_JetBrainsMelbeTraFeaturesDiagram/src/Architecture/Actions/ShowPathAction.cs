/*
 * Passes a single selected ModulesPathEdge to the descriptor's ShowPath. The entry is enabled only
 * when a solution and an ArchitectureGraphDescriptor are present and the diagram selection is
 * exactly one element of type ModulesPathEdge. Execute repeats the same checks before acting.
 */
using JetBrains.Application.DataContext;
using JetBrains.ProjectModel.DataContext;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.Diagramming.DefaultImpl;
using System.Linq;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Path", Id = 2553)]
  public class ShowPathAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return false;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return false;

      var selection = graphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedElements();
      // The count check comes first because SingleOrDefault throws when the sequence holds more
      // than one element. With exactly one element it returns that element, and the cast then
      // decides whether it is a path edge.
      if (selection.Count != 1)
        return false;
      var edge = selection.SingleOrDefault() as ModulesPathEdge;
      if (edge == null)
        return false;
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var solution = context.GetData(ProjectModelDataConstants.SOLUTION);
      if (solution == null)
        return;
      var graphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (graphDescriptor == null) return;

      var selection = graphDescriptor.ArchitectureJalsaTroWrapper.GetSelectedElements();
      if (selection.Count != 1)
        return;
      var edge = selection.SingleOrDefault() as ModulesPathEdge;
      if (edge == null)
        return;
      graphDescriptor.ShowPath(edge);
    }
  }
}
