/*
 * Filter toggle for constructor injection dependencies, mapped to the Injection dependency kind.
 * TypeDependenciesFilterBase does the checking and the add or remove.
 */
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Psi.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [Action("ShowCtorInjections", "Show Constructor Injections", Icon = typeof (PsiSymbolsThemedIcons.Constructor), Id = 7984)]
  public class ShowCtorInjectionsAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Injection; }
    }
  }
}
