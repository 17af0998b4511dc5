// Stand-in for the navigation engine's action that opens the popup of recent edits (an engine, not rebuilt).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Features.Navigation.Core.RecentFiles
{
  public class GotoRecentEditsAction : IAction
  {
  }
}
