/*
 * Grouping option "Do Not Group" for type dependency diagrams; it supplies
 * ArchitectureGroupings.None to TypeDependenciesGroupingBase, which handles the checked state and
 * regrouping.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Diagramming.DiagramsAPI.GraphGrouping;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
    [ActionAttribute("Do Not Group", Icon = typeof(FeaturesDiagrammingThemedIcons.GroupingNone), Id = 9718)]
    public class TypeDependenciesNoGroupingAction : TypeDependenciesGroupingBase
    {
        protected override GroupingId GroupingId { get { return ArchitectureGroupings.None; } }
    }
}
