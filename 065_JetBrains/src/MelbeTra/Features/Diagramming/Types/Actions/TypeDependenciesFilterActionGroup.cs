/*
 * Submenu titled "Filter Dependencies" that holds five filter toggles: aggregation, usages,
 * inheritance, return type and constructor injection. These are its constructor parameters, so the
 * body stays empty.
 */
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.Icons.CommonThemedIcons;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.Actions
{
  [ActionGroup("TypeDependenciesFilter",
    ActionGroupInsertStyles.Submenu, Id = 6940,
    Icon = typeof (CommonThemedIcons.Filter),
    Text = "Filter Dependencies")]
  public class TypeDependenciesFilterActionGroup : IAction
  {
    public TypeDependenciesFilterActionGroup(ShowAggregationAction showAggregationAction,
      ShowUsagesAction showUsagesAction, 
      ShowInheritanceAction showInheritanceAction,
      ShowReturnTypeAction showReturnTypeAction,
      ShowCtorInjectionsAction showInjectionsAction)
    {
    }
  }
}
