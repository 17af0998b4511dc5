/*
 * Builds the interactive panel for the PSI module browser and replaces the stub factory it derives
 * from. The five UI services are injected once per solution and stored. Each Create call hands all
 * five of them to a new tree-grid panel.
 */
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.TreeBrowser;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Features.Internal.PsiModuleBrowser;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.PsiModuleBrowser
{
  [SolutionComponent]
  public class PsiModuleBrowserPanelFactoryInteractive : PsiModuleBrowserPanelFactoryStub
  {
    private readonly IUIApplication myEnvironment;
    private readonly IActionBarManager myActionBarManager;
    private readonly ResultListManager myResultListManager;
    private readonly IWindowsHookManager myWindowsHookManager;
    private readonly IActionsAvailabilityService myActionsAvailabilityService;

    public PsiModuleBrowserPanelFactoryInteractive(IUIApplication environment,
      IActionBarManager actionBarManager, ResultListManager resultListManager,
      IWindowsHookManager windowsHookManager, IActionsAvailabilityService actionsAvailabilityService)
    {
      myEnvironment = environment;
      myActionBarManager = actionBarManager;
      myResultListManager = resultListManager;
      myWindowsHookManager = windowsHookManager;
      myActionsAvailabilityService = actionsAvailabilityService;
    }

    /// <summary>
    /// The returned pair is one object seen two ways. The host gets a control to display, and it
    /// gets a handle for the panel's tree actions.
    /// </summary>
    public override Pair<EitherControl, ITreePanelActions> Create(Lifetime lifetime, TreeModelBrowserDescriptorPsi descriptor)
    {
      // The panel receives the caller's lifetime, so its lifetime ends with that scope and not
      // with this factory.
      var panel = new TreeGridBrowserPanel(lifetime, descriptor, myEnvironment, myActionBarManager, myResultListManager, myWindowsHookManager, myActionsAvailabilityService);
      var control = new EitherControl(lifetime, panel);
      // The cast works because the panel itself implements ITreePanelActions. Both halves of the
      // pair therefore refer to the same panel.
      return Pair.Of(control, (ITreePanelActions) panel);
    }
  }
}
