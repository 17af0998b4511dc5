// Stand-in for the unit test framework's menu of unit tests.
namespace JetBrains.MelbeTra.UnitTestFramework.Actions
{
  public class IntoUnitTestsMenu : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
