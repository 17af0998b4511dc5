/*
 * Registers the combo-box listener provider with the shared ControlListenerFactory when the shell
 * creates this component, so validation can observe combo boxes.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.UI.Validation;

namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.UI
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  internal sealed class ControlListenerRegistrator
  {
    public ControlListenerRegistrator()
    {
      ControlListenerFactory.RegisterProvider(new ComboBoxListenerProvider());
    }
  }
}
