// Stand-in for the platform's suspension of a WinForms control's layout, until it is disposed.
using System;
using System.Windows.Forms;

namespace JetBrains.UI.Controls.Utils
{
  public sealed class LayoutSuspender : IDisposable
  {
    private readonly Control myControl;

    public LayoutSuspender(Control control)
    {
      myControl = control;
      control.SuspendLayout();
    }

    public void Dispose() => myControl.ResumeLayout(true);
  }
}
