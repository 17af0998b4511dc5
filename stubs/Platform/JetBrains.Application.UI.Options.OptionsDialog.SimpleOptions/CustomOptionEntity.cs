// Stand-in for the platform's entry of an options page that shows a custom view model; it can be disabled.
namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public class CustomOptionEntity : IOptionCanBeEnabled
  {
    public CustomOptionEntity(object viewModel)
    {
      ViewModel = viewModel;
    }

    public object ViewModel { get; }

    public bool IsEnabled { get; set; } = true;
  }
}
