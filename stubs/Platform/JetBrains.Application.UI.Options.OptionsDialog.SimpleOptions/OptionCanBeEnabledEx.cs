// Stand-in for the platform's enabled state of an entry of an options page, as a value.
namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public static class OptionCanBeEnabledEx
  {
    extension(IOptionCanBeEnabled option)
    {
      public bool IsEnabled
      {
        get => option.IsEnabledProperty.Value;
        set => option.IsEnabledProperty.Value = value;
      }
    }
  }
}
