/*
 * Declares the diagram context-menu action group, whose constructor takes the three show-only
 * actions (node only, referenced, dependent); the constructor body itself is empty.
 */
using JetBrains.Application.Infra;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Diagramming.Actions
{
  public class AllActions
  {
    [ActionGroup("BaseDiagramContextMenu", ActionGroupInsertStyles.None)]
    public class
      BaseDiagramContextMenuActionGroup : IAction
    {
      public BaseDiagramContextMenuActionGroup(
        ShowOnlyThisNodeAction showOnlyTheseAction,
        ShowOnlyThisAndReferencedAction refenced,
        ShowOnlyThisAndDependentAction dependent)
      {
      }
    }
  }
}
