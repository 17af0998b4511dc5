/*
 * Code-behind for a WPF control that shows one per-language completing-character setting. The
 * setting is stored in Item before InitializeComponent, so it is already set when the XAML is
 * loaded.
 */
using System.Windows;
using System.Windows.Controls;
using JetBrains.MelbeTra.Features.Intellisense.Options;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.Options
{
  /// <summary>
  /// Interaction logic for LanguageCompletingCharSettings.xaml
  /// </summary>
  public partial class LanguageCompletingCharSettings : UserControl
  {
    public LanguageCompletingCharSettings(IntelliSenseCompletingCharactersPage.SpecificIntellisenseSetting item)
    {
      Item = item;
      InitializeComponent();
    }

    public IntelliSenseCompletingCharactersPage.SpecificIntellisenseSetting Item { get; private set; }
  }
}
