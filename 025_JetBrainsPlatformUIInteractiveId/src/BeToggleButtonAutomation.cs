/*
 * Adds a checked state and a toggle command to the button automation for a toggle button.
 * IsChecked is named after the button's control id, starts from the button's current checked value
 * and is bound to it for the lifetime. Execute only flips the local IsChecked value.
 */
using System.Windows.Input;
using JetBrains.Application.UI.Actions.Automations;
using JetBrains.Application.UI.Commands;
using JetBrains.DataFlow;
using JetBrains.IDE.UI;
using JetBrains.IDE.UI.Extensions;
using JetBrains.Lifetimes;
using JetBrains.Rider.Model.UIAutomation;
using JetBrains.Util;

namespace JetBrains.Platform.UIInteractive.Ide.Controls
{
  public class BeToggleButtonAutomation : BeButtonActionAutomation, IActionCheckableAutomation
  {
    public ICommand Execute { get; protected set; }

    public BeToggleButtonAutomation(BeToggleButton button, Lifetime lifetime, IconHostBase iconHost)
      : base(lifetime, button, iconHost)
    {
      IsChecked =
        new Property<bool>(lifetime, button.ControlId.Value + ".IsChecked", button.IsChecked.Value);
      // The same lifetime ends both the property and this binding.
      IsChecked.Bind(lifetime, button.IsChecked);

      Execute = new DelegateCommand(() => { IsChecked.Value = !IsChecked.Value; });
    }

    public Property<bool> IsChecked { get; }
  }
}
