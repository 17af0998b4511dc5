/*
 * Collapses the architecture diagram shown in the current data context. Update keeps the action
 * enabled at all times. Execute finds the ArchitectureGraphDescriptor and calls CollapseAll on its
 * ArchitectureJalsaTroWrapper, doing nothing when the descriptor is missing or of another type.
 */
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Application.DataContext;

using JetBrains.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Collapse Graph", Id = 2520, Icon = typeof(DiagrammingThemedIcons.CollapseGraph))]
  public class CollapseGraphAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Enabled without inspecting the context; the absence of a diagram is handled in Execute
      // instead.
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var archhitectureGraphDescriptor =
        context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archhitectureGraphDescriptor == null)
        return;

      // This collapses every group node in the wrapped jalsaTro graph.
      archhitectureGraphDescriptor.ArchitectureJalsaTroWrapper.CollapseAll();
    }
  }
}
