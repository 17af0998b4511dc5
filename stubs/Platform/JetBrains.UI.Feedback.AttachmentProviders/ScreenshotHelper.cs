// Stand-in for the IDE's helper that takes a screenshot for a feedback report: all screens into one PNG file.
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using JetBrains.Util;

namespace JetBrains.UI.Feedback.AttachmentProviders
{
  public static class ScreenshotHelper
  {
    public static void CaptureScreenshotAllScreens(FileSystemPath path)
    {
      var bounds = SystemInformation.VirtualScreen;
      using (var bitmap = new Bitmap(bounds.Width, bounds.Height))
      {
        using (var graphics = Graphics.FromImage(bitmap))
          graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
        bitmap.Save(path.FullPath, ImageFormat.Png);
      }
    }
  }
}
