using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.Standalone.TextControl.TextControl.Actions.Outlining
{
  /// <summary>
  /// The entry of the outlining group that ends the document's outlining; the group only names it.
  /// </summary>
  public class StopOutliningActionHandler : IAction
  {
  }
}
