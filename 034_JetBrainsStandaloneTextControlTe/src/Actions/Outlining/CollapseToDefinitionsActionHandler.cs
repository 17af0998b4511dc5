using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Standalone.TextControl.TextControl.Actions.Outlining
{
  /// <summary>
  /// The entry of the outlining group that collapses the document's outlining nodes down to its definitions; the group only names it.
  /// </summary>
  public class CollapseToDefinitionsActionHandler : IAction
  {
  }
}
