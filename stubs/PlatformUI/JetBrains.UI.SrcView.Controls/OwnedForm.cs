// Stand-in for the platform's WinForms form that belongs to the IDE's main window (the host owns it): a form.
using System.Windows.Forms;

namespace JetBrains.UI.SrcView.Controls
{
  public class OwnedForm : Form
  {
  }
}
