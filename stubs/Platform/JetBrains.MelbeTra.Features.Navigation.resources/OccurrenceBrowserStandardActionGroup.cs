// Stand-in for the product's standard actions of the occurrence browser's toolbar (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Navigation.resources
{
  public class OccurrenceBrowserStandardActionGroup : IAction
  {
  }
}
