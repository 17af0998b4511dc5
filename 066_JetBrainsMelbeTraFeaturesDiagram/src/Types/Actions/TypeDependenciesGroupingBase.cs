/*
 * Shared logic for the grouping choices on a type dependency diagram. Each subclass names one
 * GroupingId. Update checks the item whose id equals the descriptor's current GroupingId. Execute
 * stores that id and fully refreshes the diagram.
 */
using JetBrains.Application.DataContext;
using JetBrains.Diagramming.DefaultImpl;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  public abstract class TypeDependenciesGroupingBase : ICheckableAction
  {
    public bool Update(IDataContext context, CheckedActionPresentation presentation)
    {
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
      // The id is assigned before FullRefresh so that the rebuild uses the new grouping.
      descriptor.GroupingId = GroupingId;
      descriptor.FullRefresh();
    }

    protected abstract JetBrains.Diagramming.DiagramsAPI.GraphGrouping.GroupingId GroupingId { get; }
  }
}
