/*
 * A view holding the local history display and an options manager. Clicking its hyperlink opens
 * the settings through OpenSettingsAction.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Actions;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.UI
{
  public partial class LocalHistoryDisabledView : UserControl
  {
    private readonly OptionsManager myOptionsManager;

    public LocalHistoryDisabledView(ILocalHistoryDisplay display, OptionsManager optionsManager)
    {
      myOptionsManager = optionsManager;
      Display = display;
      InitializeComponent();
    }

    public ILocalHistoryDisplay Display { get; private set; }

    /// <summary>
    /// No C# code here calls this handler, and UsedImplicitly keeps it from being reported as
    /// unused.
    /// </summary>
    [UsedImplicitly]
    private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
    {
      OpenSettingsAction.OpenSettings(myOptionsManager);
    }
  }
}
