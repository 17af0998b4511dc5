using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Standalone.TextControl.TextControl.Actions.Outlining
{
  /// <summary>
  /// The entry of the outlining group that starts the document's automatic outlining again; the group only names it.
  /// </summary>
  public class StartAutomaticOutliningActionHandler : IAction
  {
  }
}
