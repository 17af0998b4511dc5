// Stand-in for the JavaScript test provider's view model of a combo box of icons in its options (an engine, not rebuilt).
using JetBrains.Application.UI.UIAutomation;

namespace JetBrains.MelbeTra.UnitTestProvider.JavaScript.Options
{
  public class IconComboBoxViewModel : AAutomation
  {
  }
}
