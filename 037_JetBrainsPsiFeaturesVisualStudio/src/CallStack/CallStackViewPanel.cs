/*
 * Provides the panel that shows the call-stack tree browser. It derives from the generic
 * tree-model browser view and passes the call-stack descriptor and the UI services straight to the
 * base constructor, adding no behavior of its own.
 */
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser.Revised;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public class CallStackViewPanel : TreeModelBrowserView
  {
    /// <summary>
    /// Accepts only a CallStackBrowserDescriptor, so the panel can only be built over call-stack
    /// data.
    /// </summary>
    public CallStackViewPanel(
      Lifetime lt, 
      CallStackBrowserDescriptor treeModelBrowserDescriptorBase,
      IUIApplication application,
      IActionBarManager actionBarManager,
      ResultListManager resultListManager,
      IWindowsHookManager windowsHookManager,
      IFrameFocusHelper frameFocusHelper
      )
      : base(lt, treeModelBrowserDescriptorBase, application, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper)
    {
    }
  }
}
