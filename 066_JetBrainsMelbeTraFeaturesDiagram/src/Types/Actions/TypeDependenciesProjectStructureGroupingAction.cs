/*
 * Grouping choice that arranges the type dependency diagram by project structure. It gives
 * ArchitectureGroupings.ProjectStructure to TypeDependenciesGroupingBase.
 */
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("Group by Project Structure", Icon = typeof(FeaturesDiagrammingThemedIcons.GroupingFolder), Id = 5421)]
  public class TypeDependenciesProjectStructureGroupingAction : TypeDependenciesGroupingBase
  {
    protected override JetBrains.Diagramming.DiagramsAPI.GraphGrouping.GroupingId GroupingId
    {
      get { return ArchitectureGroupings.ProjectStructure; }
    }
  }
}
