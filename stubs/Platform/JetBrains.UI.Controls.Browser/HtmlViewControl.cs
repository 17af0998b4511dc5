// Stand-in for the platform's WinForms view of an HTML document (the host's browser, not rebuilt): it holds the
// document's text, and a link to a local target (a "target:argument" address, such as "page:Navigation") that the user
// follows is told by LocalNavigation rather than navigated to.
using System;
using System.Windows.Forms;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions.ActionManager;

namespace JetBrains.UI.Controls.Browser
{
  public class HtmlViewControl : Control
  {
    public HtmlViewControl(IWindowsHookManager windowsHookManager, IActionManager actionManager)
    {
    }

    public string DocumentText { get; set; }

    public event EventHandler<StringEventArgs> LocalNavigation;

    /// <summary>The user follows a link to the local address.</summary>
    public void FollowLocalLink(string address) => LocalNavigation?.Invoke(this, new StringEventArgs(address));

    public class StringEventArgs : EventArgs
    {
      public StringEventArgs(string value)
      {
        String = value;
      }

      public string String { get; }
    }
  }
}
