// Stand-in for the platform's older anchor of a popup at a window: the window's bounds on the screen, followed as the
// newer anchor of a window follows them.
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.UI.PopupLayout.Older
{
  public class WindowAnchoringRect : AnchoringRect
  {
    public WindowAnchoringRect(Lifetime lifetime, IWin32Window window, IWindowsHookManager hookman) : base(lifetime)
    {
      new global::JetBrains.Application.UI.PopupLayout.WindowAnchoringRect(lifetime, window, hookman).Rectangle.FlowInto(lifetime, Rectangle);
    }
  }
}
