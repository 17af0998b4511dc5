/*
 * Keeps a translucent overlay window above a host window and refreshes it whenever the host's
 * anchoring rectangle changes or the colour is set. The native popup window is created only when
 * it has no handle yet, and it is destroyed when the lifetime ends.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server.Components
{
  public partial class MainWindowDecal : NativeWindow
  {
    private readonly Lifetime myLifetime;
    private readonly IWin32Window myWindow;

    /// <summary>
    /// FromArgb takes alpha first, so an alpha of 48 out of 255 makes the default tint mostly
    /// see-through.
    /// </summary>
    private Color myDecalColor = Color.FromArgb(48, 255, 160, 0);

    public MainWindowDecal([NotNull] Lifetime lifetime, [NotNull] IWin32Window window, [NotNull] IWindowsHookManager hookman)
    {
      if (window == null) throw new ArgumentNullException("window");
      if (hookman == null) throw new ArgumentNullException("hookman");

      myLifetime = lifetime;
      myWindow = window;

      // Handle is checked because the native window may never have been created; only an existing
      // handle is destroyed.
      lifetime.AddAction(() =>
      {
        if (Handle != IntPtr.Zero)
          DestroyHandle();
      });

      // Failures while hooking the host window's position are caught, so the constructor still
      // completes but the decal gets no position updates.
      Logger.CatchSilent(() =>
      {
        var rect = new WindowAnchoringRect(lifetime, window, hookman);
        rect.Rectangle.Change.Advise(lifetime, Update);
      });
    }

    public Color DecalColor
    {
      get { return myDecalColor; }
      set
      {
        myDecalColor = value;
        Update();
      }
    }

    private unsafe void CheckCreateWindow()
    {
      // The early return means repeated calls create at most one native window.
      if (Handle != IntPtr.Zero)
        return;

      var cp = new CreateParams();
      cp.Style = unchecked((int)WindowStyles.WS_POPUP);
      cp.Caption = "Decal Window";
      // Transparent lets mouse input pass through, tool window keeps it out of the task switcher,
      // and layered allows alpha blending.
      cp.ExStyle = (int)ExtendedWindowStyles.WS_EX_TRANSPARENT | (int)ExtendedWindowStyles.WS_EX_TOOLWINDOW | (int)ExtendedWindowStyles.WS_EX_LAYERED;

      cp.Parent = myWindow.Handle; //To avoid displaying in taskmanager / alt-tab

      CreateHandle(cp);

      // Puts the window at the top of the z-order and shows it, without moving, resizing,
      // redrawing or activating it.
      User32Dll.SetWindowPos((void*)Handle, HwndSpecial.HWND_TOP, 0, 0, 0, 0, (uint)(WindowPosFlags.SWP_NOSIZE | WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOREDRAW | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_FRAMECHANGED | WindowPosFlags.SWP_NOOWNERZORDER | WindowPosFlags.SWP_SHOWWINDOW));
    }
  }
}
