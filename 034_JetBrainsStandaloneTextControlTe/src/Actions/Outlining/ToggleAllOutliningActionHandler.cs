using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Standalone.TextControl.TextControl.Actions.Outlining
{
  /// <summary>
  /// The entry of the outlining group that expands or collapses all of the document's outlining nodes; the group only names it.
  /// </summary>
  public class ToggleAllOutliningActionHandler : IAction
  {
  }
}
