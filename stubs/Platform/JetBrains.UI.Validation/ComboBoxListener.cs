// Stand-in for the platform's listener of a combo box that the validation follows.
using System.Windows.Forms;

namespace JetBrains.UI.Validation
{
  public class ComboBoxListener : IControlListener
  {
    public ComboBoxListener(ComboBox comboBox)
    {
      ComboBox = comboBox;
    }

    public ComboBox ComboBox { get; }
  }
}
