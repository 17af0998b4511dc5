/*
 * Code-behind for the settings page view bound to the strategy options view model; it only loads
 * its XAML-defined components.
 */
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Options;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.MelbeTra.Options
{
  [View(ViewKind.SettingsPage)]  
  public partial class MultiCoreFibersPoolStrategyOptionsView : IView<MultiCoreFibersPoolStrategyOptionsViewModel>
  {
    public MultiCoreFibersPoolStrategyOptionsView()
    {
      InitializeComponent();
    }
  }
}
