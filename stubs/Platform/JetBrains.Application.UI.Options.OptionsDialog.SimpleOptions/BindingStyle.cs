// Stand-in for the platform's ways an entry of an options page follows a setting.
namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public enum BindingStyle
  {
    IsChecked,
    IsEnabledProperty,
    IsVisibleProperty
  }
}
