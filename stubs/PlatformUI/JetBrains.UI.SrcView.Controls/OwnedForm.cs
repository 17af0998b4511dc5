// Stand-in for the platform's WinForms form that belongs to the IDE's main window (the host owns it): a form, owned by the window given.
using System.Windows.Forms;

namespace JetBrains.UI.SrcView.Controls
{
  public class OwnedForm : Form
  {
    public OwnedForm()
    {
    }

    /// <summary>A form owned by the window, when that is a form.</summary>
    public OwnedForm(IWin32Window owner)
    {
      Owner = owner as Form;
    }
  }
}
