/*
 * Backs the "Collapse Graph" action, which calls CollapseAll on the ArchitectureJalsaTroWrapper of
 * the current diagram when its descriptor is an ArchitectureGraphDescriptor.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action("Collapse Graph", Icon = typeof(DiagrammingThemedIcons.CollapseGraph), Id = 2520)]
  public class CollapseGraphAction : IExecutableAction {
    /// <summary>
    /// Update returns true without reading the context, so the action stays enabled even where
    /// Execute finds no architecture descriptor and simply returns.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor == null)
        return;
      archGraphDescriptor.ArchitectureJalsaTroWrapper.CollapseAll ();
    }
  }
}
