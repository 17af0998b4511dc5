// Stand-in for the platform's automation of an action that is checked or not, and toggled by its command.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Actions.Automations
{
  public interface IActionCheckableAutomation : IActionExecutableAutomation
  {
    Property<bool> IsChecked { get; }
  }
}
