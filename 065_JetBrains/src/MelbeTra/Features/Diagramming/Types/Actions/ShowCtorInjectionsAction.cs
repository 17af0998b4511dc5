/*
 * Filter toggle for constructor-injection dependencies on a type dependency diagram; it supplies
 * the Injection type to TypeDependenciesFilterBase, which handles checking and toggling.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.MelbeTra.Feature.Services.Diagrams;
using JetBrains.MelbeTra.Features.Inspections.Resources;
using JetBrains.MelbeTra.Psi.Resources;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionAttribute("ShowCtorInjections", "Show Constructor Injections", Icon = typeof(PsiSymbolsThemedIcons.Constructor), Id = 7984)]
  public class ShowCtorInjectionsAction : TypeDependenciesFilterBase
  {
    protected override TypeElementDependencyType Type
    {
      get { return TypeElementDependencyType.Injection; }
    }
  }
}
