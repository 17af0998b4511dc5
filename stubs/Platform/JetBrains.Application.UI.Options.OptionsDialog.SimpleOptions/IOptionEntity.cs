// Stand-in for the platform's entry of a simple options page.
namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions
{
  public interface IOptionEntity
  {
  }
}
