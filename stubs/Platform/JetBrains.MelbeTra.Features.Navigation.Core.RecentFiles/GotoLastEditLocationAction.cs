// Stand-in for the navigation engine's action that goes to the place of the last edit (an engine, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Navigation.Core.RecentFiles
{
  public class GotoLastEditLocationAction : IAction
  {
  }
}
