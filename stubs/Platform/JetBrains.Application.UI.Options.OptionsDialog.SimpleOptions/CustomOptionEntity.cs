// Stand-in for the platform's entry of an options page that shows a custom view model; it can be disabled or hidden.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public class CustomOptionEntity : IOptionCanBeEnabled, IOptionCanBeVisible
  {
    public CustomOptionEntity(object viewModel)
    {
      ViewModel = viewModel;
    }

    public object ViewModel { get; }

    public IProperty<bool> IsEnabledProperty { get; } = new Property<bool>("CustomOptionEntity.IsEnabled", true);

    public IProperty<bool> IsVisibleProperty { get; } = new Property<bool>("CustomOptionEntity.IsVisible", true);
  }
}
