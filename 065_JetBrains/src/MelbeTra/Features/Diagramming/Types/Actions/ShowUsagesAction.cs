/*
 * Filter toggle for usage dependencies on a type dependency diagram; it supplies the Usages value
 * to TypeDependenciesFilterBase, which handles the check state and toggling.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Inspections.Resources;
using JetBrains.MelbeTra.Psi.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("ShowUsages", "Show Usages Dependencies", Icon = typeof(FeaturesInspectionsThemedIcons.Invocation), Id = 7983)]
  public class ShowUsagesAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Usages; }
    }
  }
}
