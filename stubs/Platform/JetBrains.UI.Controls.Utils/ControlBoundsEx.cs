// Stand-in for the platform's placing of a WinForms control: its location and size set at once; whether they changed.
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Controls.Utils
{
  public static class ControlBoundsEx
  {
    public static bool SetControlBounds(this Control control, Point location, Size size)
    {
      var bounds = new Rectangle(location, size);
      if (control.Bounds == bounds)
        return false;
      control.Bounds = bounds;
      return true;
    }
  }
}
