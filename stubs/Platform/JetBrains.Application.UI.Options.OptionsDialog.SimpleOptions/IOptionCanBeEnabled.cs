// Stand-in for the platform's entry of an options page that can be disabled.
namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public interface IOptionCanBeEnabled : IOptionEntity
  {
    bool IsEnabled { get; set; }
  }
}
