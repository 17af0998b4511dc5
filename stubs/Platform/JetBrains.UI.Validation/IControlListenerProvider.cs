// Stand-in for the platform's providers of listeners of WinForms controls, by kind of control.
using System.Windows.Forms;

namespace JetBrains.UI.Validation
{
  public interface IControlListenerProvider
  {
    IControlListener CreateListener(Control control);

    bool IsAvailable(Control control);
  }
}
