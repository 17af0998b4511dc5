/*
 * Checkable "Show Diff" action that toggles ShowDiff on the current architecture diagram. Update
 * offers it only for an ArchitectureGraphDescriptor and hides it when the view graph's persistent
 * owner reports no diff. Otherwise the check mark follows ShowDiff.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action("Show Diff", Icon = typeof(DiagrammingThemedIcons.GraphDiff), Id = 2525)]
  public class ShowAdvancedAction : ICheckableAction {
    public bool Update(IDataContext context, CheckedActionPresentation presentation) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor!=null) {
        var persistentViewGraph = archGraphDescriptor.ViewGraph.PersistentOwner as ArchitecturePersistentGraph;
        // If PersistentOwner is null or of another type, the cast yields null and the action stays
        // available. Only an ArchitecturePersistentGraph with HasDiff false hides it.
        if (persistentViewGraph != null && !persistentViewGraph.HasDiff)
          return false;

        presentation.Checked = archGraphDescriptor.ShowDiff;
        return true;
      }

      return false;
    }

    public void Execute(IDataContext context) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor == null)
        return;
      // Execute does not repeat the HasDiff test; it flips the flag that Update displays.
      archGraphDescriptor.ShowDiff = !archGraphDescriptor.ShowDiff;
    }
  }
}
