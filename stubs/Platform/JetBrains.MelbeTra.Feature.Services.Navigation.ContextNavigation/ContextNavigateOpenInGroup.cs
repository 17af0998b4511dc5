// Stand-in for the platform's group of the "open in" navigations of the navigate-to menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public class ContextNavigateOpenInGroup : IAction
  {
  }
}
