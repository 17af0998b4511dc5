// Stand-in for the product's group of the bookmarks' actions in the Navigate menu (shown by the host).
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.MelbeTra.Feature.Services.Menu
{
  public class NavigateBookmarksGroup : IAction
  {
  }
}
