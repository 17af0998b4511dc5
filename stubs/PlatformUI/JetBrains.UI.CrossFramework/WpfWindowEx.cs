// Stand-in for the platform's helpers of WPF windows across the two UI frameworks: a window's handle as a WinForms
// owner, an icon as a WPF image.
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JetBrains.UI.CrossFramework
{
  public static class WpfWindowEx
  {
    public static System.Windows.Forms.IWin32Window GetWin32Window(this Window window) => new Win32Window(new WindowInteropHelper(window).Handle);

    /// <summary>The icon as a WPF image; null for no icon.</summary>
    public static ImageSource ToAvalonImageSource(this Icon icon) =>
      icon == null ? null : Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
  }
}
