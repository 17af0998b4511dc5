// Stand-in for the platform's automation of an action that runs its command when clicked.
using System.Windows.Input;

namespace JetBrains.Application.UI.Actions.Automations
{
  public interface IActionExecutableAutomation : IActionAutomation
  {
    ICommand Execute { get; }
  }
}
