/*
 * Registers how the breakpoints tool window's content is built, but only when the solution's owner
 * reports itself as the real owner. The registration is bound to the component's lifetime. Each
 * time a window instance is created, a new breakpoints browser descriptor and view panel are built
 * for that instance's lifetime. The descriptor's own lifetime definition is ended together with
 * the instance.
 */
using JetBrains.Annotations;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Icons.Special.ThemedIcons;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.IDE.ResultList;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Breakpoints
{
  [SolutionComponent]
  public class BreakpointsWindowRegistar
  {
    public BreakpointsWindowRegistar([NotNull] Lifetime lifetime, [NotNull] ToolWindowManager manager, BreakpointsWindowDescriptor descriptor,
                                     IUIApplication application, IActionBarManager actionBarManager, ResultListManager resultListManager,
                                     IWindowsHookManager windowsHookManager, ISolution solution, IFrameFocusHelper frameFocusHelper)
    {
      // If the owner is not real, nothing is registered, so no breakpoints panel can ever be built
      // for this solution.
      var isRealSolutionOwner = solution.GetComponent<ISolutionOwner>().IsRealSolutionOwner;
      if (!isRealSolutionOwner) 
        return;

      
      manager.Classes[descriptor].RegisterInstance(lifetime, null, SpecialThemedIcons.Placeholder.Id, (lt, instance) =>
        {
          var viewDescriptor = new BreakpointsBrowserDescriptor(solution, instance.Visible);
          // The descriptor has its own lifetime definition, so it is terminated explicitly when
          // the instance lifetime ends.
          lt.AddAction(viewDescriptor.LifetimeDefinition.Terminate);
          return new BreakpointsViewPanel(lt, viewDescriptor, application, actionBarManager, resultListManager, windowsHookManager, frameFocusHelper);
        });
    }
  }
}
