// Stand-in for the platform's manager of the IDE's safe WinForms controls (a host part, not rebuilt): the controls
// registered and not disposed yet.
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Application.UI.Components;

namespace JetBrains.CommonControls
{
  public static class SafeControlManager
  {
    private static readonly HashSet<Control> ourControls = new HashSet<Control>();

    public static IEnumerable<Control> Controls
    {
      get
      {
        lock (ourControls)
          return new List<Control>(ourControls);
      }
    }

    public static void Register(Control control, IUIApplication environment)
    {
      lock (ourControls)
        ourControls.Add(control);
    }

    public static void ControlDisposed(Control control, bool disposing, IUIApplication environment)
    {
      lock (ourControls)
        ourControls.Remove(control);
    }
  }
}
