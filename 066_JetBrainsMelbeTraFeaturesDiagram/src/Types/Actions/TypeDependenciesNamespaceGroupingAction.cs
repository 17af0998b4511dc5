/*
 * Grouping choice that arranges the type dependency diagram by namespace. It hands
 * ArchitectureGroupings.Namespaces to TypeDependenciesGroupingBase.
 */
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("Group by Namespace", Icon = typeof(FeaturesDiagrammingThemedIcons.GroupingNamespace), Id = 9053)]
  public class TypeDependenciesNamespaceGroupingAction : TypeDependenciesGroupingBase
  {
    protected override JetBrains.Diagramming.DiagramsAPI.GraphGrouping.GroupingId GroupingId
    {
      get { return ArchitectureGroupings.Namespaces; }
    }
  }
}
