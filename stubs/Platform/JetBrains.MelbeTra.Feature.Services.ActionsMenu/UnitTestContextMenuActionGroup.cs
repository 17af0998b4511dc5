// Stand-in for the group of the unit test actions in the editor's context menu.
namespace JetBrains.MelbeTra.Feature.Services.ActionsMenu
{
  public class UnitTestContextMenuActionGroup : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
