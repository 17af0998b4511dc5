// Stand-in for the platform's options page that shows nothing of its own: a node of the options tree under which other
// pages stand.
namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public abstract class AEmptyOptionsPage
  {
  }
}
