// Stand-in for the platform's panel of a tree browser's descriptor as a tree grid (the host draws the grid; the panel
// holds what it shows).
using System.Windows.Controls;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser
{
  public class TreeGridBrowserPanel : UserControl
  {
    public TreeGridBrowserPanel(Lifetime lifetime, TreeModelBrowserDescriptorBase descriptor, IUIApplication environment,
      IActionBarManager actionBarManager, ResultListManager resultListManager, IWindowsHookManager windowsHookManager,
      IActionsAvailabilityService actionsAvailabilityService)
    {
      Descriptor = descriptor;
    }

    public TreeModelBrowserDescriptorBase Descriptor { get; }
  }
}
