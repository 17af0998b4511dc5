/*
 * Shared logic for the checkable filter toggles on a type dependency diagram. Each subclass
 * supplies one dependency kind through Type. Update checks the item when that kind is in the
 * descriptor's EntitiesFilter. Execute adds the kind or removes it, then redraws the canvas.
 */
using JetBrains.Application.DataContext;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.Diagramming.DefaultImpl;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public abstract class TypeDependenciesFilterBase : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      // Visible is set before the descriptor check, so the item is still shown, unchecked, when no
      // type dependency diagram is in context.
      presentation.Visible = true;
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
      {
        presentation.Checked = false;
        return false;
      }

      presentation.Checked = diagramDescriptor.EntitiesFilter.Contains(Type);
      return true;
    }

    public void Execute(IDataContext context)
    {
      var diagramDescriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (diagramDescriptor == null)
        return;
      // A kind already in the filter is removed, and a missing one is added. A second click
      // therefore restores the previous state.
      if (diagramDescriptor.EntitiesFilter.Contains(Type))
        diagramDescriptor.EntitiesFilter.Remove(Type);
      else
        diagramDescriptor.EntitiesFilter.Add(Type);

      // Filter changes redraw through UpdateCanvas, whereas the grouping actions rebuild the
      // diagram with FullRefresh.
      diagramDescriptor.UpdateCanvas(-1, false);
    }

    protected abstract TypeElementDependencyType Type { get; }
  }
}
