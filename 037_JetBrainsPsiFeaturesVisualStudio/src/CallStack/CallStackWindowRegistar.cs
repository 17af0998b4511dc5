/*
 * Mirrors the breakpoints registrar for the call stack window. A content factory is registered
 * only when the solution owner is real. Each window instance gets a new call stack browser
 * descriptor, which sees the instance's visibility, and a view panel tied to the instance
 * lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls.BulbMenu;
using JetBrains.Application.UI.Icons.Special.ThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.IDE.ResultList;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.CallStack
{
  [SolutionComponent]
  public class CallStackWindowRegistar
  {
    public CallStackWindowRegistar([NotNull] Lifetime lifetime, [NotNull] ToolWindowManager manager, CallStackWindowDescriptor descriptor,
      IUIApplication application, IActionBarManager actionBarManager, ResultListManager resultListManager,
      IWindowsHookManager windowsHookManager, ISolution solution, IFrameFocusHelper frameFocusHelper)
    {
      // Owners that are not real skip registration entirely, so the call stack window keeps no
      // content factory.
      var isRealSolutionOwner = solution.GetComponent<ISolutionOwner>().IsRealSolutionOwner;
      if (!isRealSolutionOwner)
        return;

      manager.Classes[descriptor].RegisterInstance(lifetime, null, SpecialThemedIcons.Placeholder.Id, (lt, instance) =>
        {
          var viewDescriptor = new CallStackBrowserDescriptor(solution, instance.Visible);
          // This terminates the descriptor's separate lifetime definition when the window
          // instance's lifetime ends.
          lt.AddAction(viewDescriptor.LifetimeDefinition.Terminate);
          return new CallStackViewPanel(lt, viewDescriptor, application, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper);
        });
    }
  }
}
