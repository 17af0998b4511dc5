// Stand-in for the platform's group of the navigations to decompiled and compiled code in the navigate-to menu.
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Navigation.ContextNavigation
{
  public class ContextNavigateDecompiedGroup : IAction
  {
  }
}
