/*
 * Filter toggle that shows or hides inheritance dependencies on the type dependency diagram. Its
 * only job is to give TypeDependenciesFilterBase the Inheritance kind.
 */
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.Application.UI.Icons.CommonThemedIcons;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowInheritance", "Show Inheritance Dependencies", Icon = typeof (CommonThemedIcons.CompositeElement), Id = 9419)]
  public class ShowInheritanceAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Inheritance; }
    }
  }
}
