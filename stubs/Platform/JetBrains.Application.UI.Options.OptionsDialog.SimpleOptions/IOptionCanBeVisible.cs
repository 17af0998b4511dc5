// Stand-in for the platform's entry of an options page that can be hidden: whether it is visible, followed by its view.
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public interface IOptionCanBeVisible : IOptionEntity
  {
    IProperty<bool> IsVisibleProperty { get; }
  }
}
