/*
 * Filter toggle that shows or hides aggregation dependencies on the type dependency diagram. All
 * checking and toggling is inherited from TypeDependenciesFilterBase, which is keyed by Type.
 */
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowAggregation", "Show Aggregation Dependencies", Icon = typeof (FeaturesDiagrammingThemedIcons.Aggregation), Id = 5525)]
  public class ShowAggregationAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Aggregation; }
    }
  }
}
