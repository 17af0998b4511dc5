using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Standalone.TextControl.TextControl.Actions.Outlining
{
  /// <summary>
  /// The entry of the outlining group that expands or collapses the outlining node at the caret; the group only names it.
  /// </summary>
  public class ToggleOutliningExpansionActionHandler : IAction
  {
  }
}
