// Stand-in for the unit test framework's action that follows the test that runs in a session's window.
namespace JetBrains.MelbeTra.UnitTestExplorer.Session.Actions
{
  public class TrackRunningTestAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
