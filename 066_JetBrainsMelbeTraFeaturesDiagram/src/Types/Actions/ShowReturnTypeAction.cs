/*
 * Filter toggle for return type dependencies on the type dependency diagram. It hands the
 * ReturnType kind to TypeDependenciesFilterBase, which does the rest.
 */
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Diagramming.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowReturnType", "Show Return Type Dependencies", Icon = typeof (FeaturesDiagrammingThemedIcons.Return), Id = 1228)]
  public class ShowReturnTypeAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.ReturnType; }
    }
  }
}
