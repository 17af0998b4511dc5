/*
 * Shared logic for the grouping choices on a type dependency diagram. A subclass supplies one
 * GroupingId, shown as checked when it equals the descriptor's current grouping, so at most one
 * choice appears checked. Execute sets that grouping and always does a full refresh, even when it
 * was already active.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public abstract class TypeDependenciesGroupingBase : ICheckableAction
  {
    protected abstract GroupingId GroupingId { get; }

    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
      // The action stays visible but becomes disabled and unchecked when the context holds no type
      // dependency diagram.
      presentation.Visible = true;

      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
      {
        presentation.Checked = false;
        return false;
      }

      presentation.Checked = descriptor.GroupingId == GroupingId;
      return true;
    }

    public void Execute(IDataContext context)
    {
      var descriptor = context.GetData(DefaultPlatformGraphViewer.DiagramDescriptor) as TypeDependenciesDiagramDescriptor;
      if (descriptor == null)
        return;

      descriptor.GroupingId = GroupingId;
      descriptor.FullRefresh();
    }
  }
}
