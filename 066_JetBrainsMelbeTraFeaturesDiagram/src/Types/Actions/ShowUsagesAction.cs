/*
 * Filter toggle for usage dependencies on the type dependency diagram. It supplies the Usages kind
 * to TypeDependenciesFilterBase.
 */
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Inspections.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowUsages", "Show Usages Dependencies", Icon = typeof(FeaturesInspectionsThemedIcons.Invocation), Id = 7983)]
  public class ShowUsagesAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Usages; }
    }
  }
}
