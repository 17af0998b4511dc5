// Stand-in for the platform's view of a live tree browser's descriptor: the view of a tree browser (the host draws it).
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.MelbeTra.Feature.Services.Tree;

namespace JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised
{
  public class LiveTreeModelBrowserView : TreeModelBrowserView
  {
    public LiveTreeModelBrowserView(Lifetime lifetime, LiveTreeModelBrowserDescriptor descriptor, IUIApplication environment,
      IActionBarManager actionBarManager, ResultListManager resultListManager, IWindowsHookManager windowsHookManager,
      IFrameFocusHelper frameFocusHelper)
      : base(lifetime, descriptor, environment, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper)
    {
    }
  }
}
