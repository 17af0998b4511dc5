using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Interop.WinApi;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components
{
  /// <summary>
  /// The decal's drawing: the window lies over the anchored window's bounds, filled with the decal
  /// colour at the colour's opacity, and hides while those bounds are empty.
  /// </summary>
  public partial class MainWindowDecal
  {
    private const int WM_ERASEBKGND = 0x0014;

    private Rect myBounds = Rect.Empty;

    private void Update(Rect bounds)
    {
      myBounds = bounds;
      Update();
    }

    private unsafe void Update()
    {
      if (!myLifetime.IsAlive)
        return;
      if (myBounds.IsEmpty || myBounds.Width <= 0 || myBounds.Height <= 0)
      {
        if (Handle != IntPtr.Zero)
          User32Dll.SetWindowPos((void*)Handle, HwndSpecial.HWND_TOP, 0, 0, 0, 0, (uint)(WindowPosFlags.SWP_NOSIZE | WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_HIDEWINDOW));
        return;
      }

      CheckCreateWindow();
      User32Dll.SetLayeredWindowAttributes((void*)Handle, 0, myDecalColor.A, User32Dll.LWA_ALPHA);
      User32Dll.SetWindowPos((void*)Handle, HwndSpecial.HWND_TOP, (int)myBounds.X, (int)myBounds.Y, (int)myBounds.Width, (int)myBounds.Height, (uint)(WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_NOOWNERZORDER | WindowPosFlags.SWP_SHOWWINDOW));
      User32Dll.InvalidateRect((void*)Handle, null, 1);
    }

    protected override void WndProc(ref Message m)
    {
      if (m.Msg == WM_ERASEBKGND)
      {
        using (var graphics = Graphics.FromHdc(m.WParam))
          graphics.Clear(Color.FromArgb(myDecalColor.R, myDecalColor.G, myDecalColor.B));
        m.Result = (IntPtr)1;
        return;
      }
      base.WndProc(ref m);
    }
  }
}
