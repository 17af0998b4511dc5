// Stand-in for the platform's helpers of a WinForms control's first showing (the action run once, when the control has
// its window, at once if it has, unless the lifetime has ended) and of a window's focus given up before a dialog.
using System;
using System.Windows.Forms;
using JetBrains.Lifetimes;

namespace JetBrains.UI.Extensions
{
  public static class ControlLoadedOnceEx
  {
    public static void WhenLoadedOnce(this Control control, Lifetime lifetime, Action action)
    {
      var done = false;

      void Run()
      {
        if (done || !lifetime.IsAlive)
          return;
        done = true;
        action();
      }

      if (control.IsHandleCreated)
        Run();
      else
        control.HandleCreated += (sender, args) => Run();
    }

    /// <summary>Takes the focus from the window's controls, so that a dialog shown next leaves it as it was.</summary>
    public static void ForceWindowsLoseFocus(this IWin32Window window)
    {
      if (window is Form form)
        form.ActiveControl = null;
    }
  }
}
