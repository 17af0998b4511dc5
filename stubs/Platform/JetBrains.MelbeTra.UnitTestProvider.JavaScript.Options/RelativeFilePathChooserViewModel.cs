// Stand-in for the JavaScript test provider's view model of a chooser of a file path relative to the solution in its
// options (an engine, not rebuilt).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.UnitTestProvider.JavaScript.Options
{
  public class RelativeFilePathChooserViewModel : AAutomation
  {
  }
}
