/*
 * Toggles whether transitive references appear in the architecture diagram by inverting the
 * descriptor's IncludeTransitive flag. The checked state is the inverse of that flag, so a checked
 * item means transitive references are hidden.
 */
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Architecture.Graph;
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Architecture.Actions
{
  [Action("HideTransitiveClosure", "Hide Transitive Closure", Id = 2523, Icon = typeof(DiagrammingThemedIcons.TransitiveEdges))]
  public class HideTransitiveClosure : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      var architectureGraph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (architectureGraph == null)
        return false;

      // Example: IncludeTransitive true gives an unchecked item labelled "Hide Transitive
      // References". IncludeTransitive false gives a checked item labelled "Show Transitive
      // References".
      var hide = architectureGraph.IncludeTransitive ? "Hide" : "Show";
      presentation.Checked = !architectureGraph.IncludeTransitive;
      presentation.Text = string.Format("{0} Transitive References", hide);
      return true;
    }

    public void Execute(IDataContext context)
    {
      var architectureGraph = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as ArchitectureGraphDescriptor;
      if (architectureGraph == null)
        return;

      // Flipping the flag here also flips the checked state the next time Update runs.
      architectureGraph.IncludeTransitive = !architectureGraph.IncludeTransitive;
    }
  }
}
