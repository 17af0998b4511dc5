// Stand-in for the platform's entry of an options page that can be disabled: whether it is enabled, followed by its view.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public interface IOptionCanBeEnabled : IOptionEntity
  {
    IProperty<bool> IsEnabledProperty { get; }
  }
}
