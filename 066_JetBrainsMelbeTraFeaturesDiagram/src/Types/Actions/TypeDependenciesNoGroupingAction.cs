/*
 * Grouping choice that turns grouping off on the type dependency diagram. It supplies
 * ArchitectureGroupings.None to the shared grouping base.
 */
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("Do Not Group", Icon = typeof(FeaturesDiagrammingThemedIcons.GroupingNone), Id = 9718)]
  public class TypeDependenciesNoGroupingAction : TypeDependenciesGroupingBase
  {
    protected override JetBrains.Diagramming.DiagramsAPI.GraphGrouping.GroupingId GroupingId
    {
      get { return ArchitectureGroupings.None; }
    }
  }
}
