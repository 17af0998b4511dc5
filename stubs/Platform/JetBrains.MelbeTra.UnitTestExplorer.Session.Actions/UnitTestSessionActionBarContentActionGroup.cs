// Stand-in for the unit test framework's group of the actions on a session's tool bar.
namespace JetBrains.MelbeTra.UnitTestExplorer.Session.Actions
{
  public class UnitTestSessionActionBarContentActionGroup : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
