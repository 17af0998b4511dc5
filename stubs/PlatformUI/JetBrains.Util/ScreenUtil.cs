// Stand-in for the platform's helpers of the screens: the working area of the primary screen, and of the screen that holds
// most of a rectangle.
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.Util
{
  public static class ScreenUtil
  {
    public static Rectangle PrimaryScreenWorkingArea => Screen.PrimaryScreen.WorkingArea;

    public static Rectangle GetWorkingArea(Rectangle rectangle) => Screen.FromRectangle(rectangle).WorkingArea;
  }
}
