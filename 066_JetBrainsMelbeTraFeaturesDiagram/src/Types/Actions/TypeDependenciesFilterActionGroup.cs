/*
 * Submenu group titled Filter Dependencies that holds the dependency filter toggles. Its
 * constructor takes one instance each of the aggregation, usages, inheritance, return type and
 * constructor injection actions, and its body is empty.
 */
using JetBrains.Application.UI.Icons.CommonThemedIcons;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup("TypeDependenciesFilter",
    ActionGroupInsertStyles.Submenu,
    Text = "Filter Dependencies",
    Icon = typeof (CommonThemedIcons.Filter),
    Id = 6940)]
  public class TypeDependenciesFilterActionGroup : IAction
  {
    public TypeDependenciesFilterActionGroup(ShowAggregationAction showAggregationAction, 
                                  ShowUsagesAction showUsagesAction, 
                                  ShowInheritanceAction showInheritanceAction, 
                                  ShowReturnTypeAction showReturnTypeAction, 
                                  ShowCtorInjectionsAction showInjectionsAction)
    { }
  }
}
