/*
 * Turns a button automation into an executable one whose command fires the button's Click signal.
 * The command can execute while the button's Enabled value is true, or when Enabled itself is
 * null.
 */
using System.Windows.Input;
using JetBrains.Annotations;
using JetBrains.Application.UI.Actions.Automations;
using JetBrains.IDE.UI;
using JetBrains.Application.UI.Commands;
using JetBrains.Core;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class BeExecutableButtonAutomation : BeButtonActionAutomation, IActionExecutableAutomation
  {
    public ICommand Execute { get; protected set; }

    public BeExecutableButtonAutomation([NotNull] BeButton button, Lifetime lifetime, IconHostBase iconHost)
      : base(lifetime, button, iconHost)
    {
      // Click carries no data, so Unit.Instance is its only payload.
      Execute = new DelegateCommand(() => { button.Action.Click.Fire(Unit.Instance); },
        () => button.Enabled?.Value ?? true);
    }
  }
}
