// Stand-in for the unit test framework's action that shows the window of unit test sessions.
namespace JetBrains.MelbeTra.UnitTestExplorer.Actions
{
  public class ShowUnitTestSessionsAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
