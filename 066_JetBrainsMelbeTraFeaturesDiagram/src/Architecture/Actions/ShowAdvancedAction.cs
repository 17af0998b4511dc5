/*
 * Toggles whether the architecture diagram shows differences against a loaded snapshot, by
 * flipping ShowDiff on the viewer's ArchitectureGraphDescriptor.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.Resources;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("Show Diff", Icon = typeof(DiagrammingThemedIcons.GraphDiff), Id = 2525)]
  public class ShowAdvancedAction : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (diagramDescriptor != null)
      {
        var persistentGraph = diagramDescriptor.ViewGraph.PersistentOwner as ArchitecturePersistentGraph;
        // The entry is hidden when the graph's persistent owner is an ArchitecturePersistentGraph
        // without a diff. If the owner is of another type, the cast yields null and the entry
        // stays available.
        if (persistentGraph != null && !persistentGraph.HasDiff)
        {
          return false;
        }
        // The check mark mirrors the descriptor's current ShowDiff value, so the flip done by
        // Execute shows on the next update.
        presentation.Checked = diagramDescriptor.ShowDiff;
        return true;
      }
      return false;
    }

    public void Execute(IDataContext context)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (diagramDescriptor == null)
      {
        return;
      }
      diagramDescriptor.ShowDiff = !diagramDescriptor.ShowDiff;
    }
  }
}
