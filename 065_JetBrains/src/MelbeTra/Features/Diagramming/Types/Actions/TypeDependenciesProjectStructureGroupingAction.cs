/*
 * Grouping option "Group by Project Structure" for type dependency diagrams; it supplies
 * ArchitectureGroupings.ProjectStructure to TypeDependenciesGroupingBase, which sets the grouping
 * and refreshes.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("Group by Project Structure", Icon = typeof(FeaturesDiagrammingThemedIcons.GroupingFolder), Id = 5421)]
  public class TypeDependenciesProjectStructureGroupingAction : TypeDependenciesGroupingBase
  {
    protected override GroupingId GroupingId { get { return  ArchitectureGroupings.ProjectStructure; } }
  }
}
