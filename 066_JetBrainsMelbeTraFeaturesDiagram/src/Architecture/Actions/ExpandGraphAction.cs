/*
 * Expands the architecture diagram shown in the current data context, the counterpart of
 * CollapseGraphAction. Update always enables it. Execute calls ExpandAll on the descriptor's
 * ArchitectureJalsaTroWrapper and returns silently when no ArchitectureGraphDescriptor is present.
 */
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Expand Graph", Id = 2521, Icon = typeof(DiagrammingThemedIcons.ExpandGraph))]
  public class ExpandGraphAction : IExecutableAction
  {
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      var archhitectureGraphDescriptor =
        context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archhitectureGraphDescriptor == null)
        return;

      archhitectureGraphDescriptor.ArchitectureJalsaTroWrapper.ExpandAll();
    }
  }
}
