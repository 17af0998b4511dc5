/*
 * Checkable filter action that toggles aggregation dependencies on a type dependency diagram;
 * TypeDependenciesFilterBase holds all toggling and check-state logic, and this class only
 * supplies the Aggregation type.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.MelbeTra.Psi.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("ShowAggregation", "Show Aggregation Dependencies", Icon = typeof (FeaturesDiagrammingThemedIcons.Aggregation), Id = 5525)]
  public class ShowAggregationAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Aggregation; }
    }
  }
}
