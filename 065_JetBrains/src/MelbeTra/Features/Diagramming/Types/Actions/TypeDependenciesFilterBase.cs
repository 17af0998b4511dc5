/*
 * Shared logic for the dependency filter toggles. Each subclass names one
 * TypeElementDependencyType, shown as checked when the current diagram descriptor's EntitiesFilter
 * contains it. Execute adds or removes that type, then redraws the canvas.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Feature.Services.Diagrams;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public abstract class TypeDependenciesFilterBase : ICheckableAction
  {
    protected abstract TypeElementDependencyType Type { get; }

    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      // The action stays visible outside a type dependency diagram; returning false there leaves
      // it unchecked and disabled.
      presentation.Visible = true;

      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
      {
        presentation.Checked = false;
        return false;
      }

      presentation.Checked = descriptor.EntitiesFilter.Contains(Type);
      return true;
    }

    public void Execute(IDataContext context)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return;

      if (descriptor.EntitiesFilter.Contains(Type))
      {
        descriptor.EntitiesFilter.Remove(Type);
      }
      else
      {
        descriptor.EntitiesFilter.Add(Type);
      }

      // Only the canvas is updated here, not the full refresh the grouping actions perform.
      descriptor.UpdateCanvas(-1, false);
    }
  }
}
