/*
 * Filter toggle for inheritance dependencies on a type dependency diagram; it supplies the
 * Inheritance type to TypeDependenciesFilterBase, which does all checking and toggling.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;
using JetBrains.Application.UI.Icons.CommonThemedIcons;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("ShowInheritance", "Show Inheritance Dependencies", Icon = typeof(CommonThemedIcons.CompositeElement), Id = 9419)]
  public class ShowInheritanceAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Inheritance; }
    }
  }
}
