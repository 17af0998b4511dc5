// Stand-in for the platform's WinForms check box that keeps its state while disabled (a platform control, not
// rebuilt): disabled, it shows unchecked; enabled again, it is checked as before.
using System.Windows.Forms;

namespace JetBrains.UI.Controls
{
  public class SaveStateCheckBox : CheckBox
  {
    private bool mySavedChecked;

    public void Disable()
    {
      if (!Enabled)
        return;
      mySavedChecked = Checked;
      Enabled = false;
      Checked = false;
    }

    public void Enable()
    {
      if (Enabled)
        return;
      Enabled = true;
      Checked = mySavedChecked;
    }
  }
}
