/*
 * Builds the call-stack tool window. The content automation creates a CallStackBrowserDescriptor
 * for the solution and ties that descriptor's lifetime to its own. The view renders the automation
 * as a CallStackViewPanel, with the UI services resolved by the lambda's parameter types and the
 * descriptor read from the automation, which the constructor has already set.
 */
using System.Windows;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.ProjectModel;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.UI.SrcView.Automation;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  public sealed class CallStackWindowContent : AAutomation
  {
    public CallStackBrowserDescriptor Descriptor;

    public CallStackWindowContent(Lifetime lifetime, ToolWindowInstance instance, ISolution solution)
    {
      Descriptor = new CallStackBrowserDescriptor(solution, instance.Visible);
      // Terminating the descriptor's own lifetime definition when the window content's lifetime
      // ends keeps the descriptor from outliving the tool window.
      lifetime.OnTermination(Descriptor.LifetimeDefinition.Terminate);
    }
  }

  [View(ViewKind.ToolWindow)]
  public sealed class CallStackWindowContentView : ViewControl<CallStackWindowContent>
  {
    public CallStackWindowContentView() : base(
      Renderer.From((Lifetime lifetime, CallStackWindowContent automation, IUIApplication application, IActionBarManager actionBarManager,
          ResultListManager resultListManager, IWindowsHookManager windowsHookManager, IFrameFocusHelper frameFocusHelper) =>
        new CallStackViewPanel(lifetime, automation.Descriptor, application, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper)))
    {
    }
  }
}
