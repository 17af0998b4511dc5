// Stand-in for the coverage tool's action that covers the unit tests of the current context (its shortcut is shown).
namespace JetBrains.dotCover.Ide.Core.UnitTesting.Actions
{
  public class CoverTestsInCurrentContextAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
