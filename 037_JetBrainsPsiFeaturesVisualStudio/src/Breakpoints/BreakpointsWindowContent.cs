/*
 * Supplies the content of the breakpoints tool window and its view. BreakpointsWindowContent
 * creates a descriptor bound to the tool window instance's Visible property and ties the
 * descriptor's lifetime to its own. The view renders a BreakpointsViewPanel over that descriptor,
 * with services the renderer resolves.
 */
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.SrcView.Automation;
using JetBrains.UI.Wpf;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints {
  public class BreakpointsWindowContent : AAutomation {
    public BreakpointsBrowserDescriptor Descriptor;

    public BreakpointsWindowContent(Lifetime lifetime, ToolWindowInstance instance, ISolution solution) {
      Descriptor = new BreakpointsBrowserDescriptor(solution, instance.Visible);
      // Terminating the descriptor's lifetime definition together with the content releases its
      // model, items and subscriptions when the window content goes away.
      lifetime.OnTermination(Descriptor.LifetimeDefinition.Terminate);
    }
  }

  [View(ViewKind.Content)]
  public sealed class BreakpointsWindowContentView : ViewControl<BreakpointsWindowContent> {
    /// <summary>
    /// Renderer.From resolves the five listed components and passes them, with the render lifetime
    /// and the content object, to the lambda; RenderGuarded builds the panel on the application's
    /// threading.
    /// </summary>
    public BreakpointsWindowContentView() : base(Renderer.From<IActionBarManager, ResultListManager, IWindowsHookManager, IFrameFocusHelper, IUIApplication>(
      (lifetime, automation, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper, application) => {
        return View.RenderGuarded(lifetime, threading: application.Threading, render: b =>
        {
          return new BreakpointsViewPanel(b, automation.Descriptor, application, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper);
        });
      })) { }
  }
}
