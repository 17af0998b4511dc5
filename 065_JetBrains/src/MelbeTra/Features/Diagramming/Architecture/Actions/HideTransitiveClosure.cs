/*
 * Checkable action that toggles IncludeTransitive on the current architecture diagram. It is
 * offered only when the descriptor is an ArchitectureGraphDescriptor.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions {
  [Action("HideTransitiveClosure", "Hide Transitive Closure", Icon = typeof(DiagrammingThemedIcons.TransitiveEdges), Id = 2523)]
  public class HideTransitiveClosure : ICheckableAction {
    public bool Update(IDataContext context, CheckedActionPresentation presentation) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor != null) {
        // The check mark is the inverse of IncludeTransitive, so checked means transitive
        // references are hidden. With IncludeTransitive false, the item is checked and reads "Show
        // Transitive References". With it true, the item is unchecked and reads "Hide Transitive
        // References", the step a click performs.
        string state = !archGraphDescriptor.IncludeTransitive ? "Show" : "Hide";
        presentation.Checked = !archGraphDescriptor.IncludeTransitive;
        presentation.Text = string.Format("{0} Transitive References", state);

        return true;
      }

      return false;
    }

    public void Execute(IDataContext context) {
      var archGraphDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (archGraphDescriptor == null)
        return;
      // Flipping the property also flips the check mark on the next Update, since both read it.
      archGraphDescriptor.IncludeTransitive = !archGraphDescriptor.IncludeTransitive;
    }
  }
}
