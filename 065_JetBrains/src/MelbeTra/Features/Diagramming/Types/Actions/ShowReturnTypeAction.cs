/*
 * Filter toggle for return-type dependencies on a type dependency diagram; it supplies the
 * ReturnType value to TypeDependenciesFilterBase, which does the toggling.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
    [ActionAttribute("ShowReturnType", "Show Return Type Dependencies", Icon = typeof (FeaturesDiagrammingThemedIcons.Return), Id = 1228)]
    public class ShowReturnTypeAction : TypeDependenciesFilterBase
    {
      protected override TypeElementDependencyType Type
      {
        get { return TypeElementDependencyType.ReturnType; }
      }
    }
}
