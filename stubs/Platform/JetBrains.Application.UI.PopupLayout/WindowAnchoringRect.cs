// Stand-in for the platform's anchoring rectangle of a window: the window's bounds on the screen, following its moves
// and resizes. The hook manager's stand-in watches no native window, so only a Windows Forms control is followed; the
// bounds are empty while the window has none.
using System;
using System.Windows;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Application.UI.PopupLayout
{
  public class WindowAnchoringRect
  {
    public WindowAnchoringRect(Lifetime lifetime, IWin32Window window, IWindowsHookManager hookman)
    {
      if (window == null) throw new ArgumentNullException(nameof(window));
      Rectangle = new Property<Rect>(lifetime, "WindowAnchoringRect.Rectangle");
      var control = window as Control ?? Control.FromHandle(window.Handle);
      if (control == null)
        return;
      void Follow(object sender, EventArgs args)
      {
        var bounds = control.IsHandleCreated ? control.RectangleToScreen(control.ClientRectangle) : System.Drawing.Rectangle.Empty;
        Rectangle.Value = bounds.IsEmpty ? Rect.Empty : new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
      }
      control.Move += Follow;
      control.Resize += Follow;
      control.HandleCreated += Follow;
      lifetime.OnTermination(() =>
      {
        control.Move -= Follow;
        control.Resize -= Follow;
        control.HandleCreated -= Follow;
      });
      Follow(control, EventArgs.Empty);
    }

    /// <summary>The window's bounds on the screen.</summary>
    public IProperty<Rect> Rectangle { get; }
  }
}
