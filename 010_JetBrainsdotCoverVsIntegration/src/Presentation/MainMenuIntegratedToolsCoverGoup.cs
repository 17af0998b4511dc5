using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions.Groups
{
  /// <summary>
  /// The coverage group of Visual Studio's main menu for integrated tools; other groups insert themselves into it.
  /// </summary>
  [ActionGroup(ActionGroupInsertStyles.Submenu)]
  public class MainMenuIntegratedToolsCoverGoup : IAction
  {
  }
}
