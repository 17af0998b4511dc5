// Stand-in for the platform's automation of an action that a view shows (a button or a menu item).
namespace JetBrains.Application.UI.Actions.Automations
{
  public interface IActionAutomation
  {
  }
}
