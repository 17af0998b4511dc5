/*
 * Builds a tree-grid browser panel for types in the current solution and lets callers refresh
 * whichever panel is currently shown. Each panel gets a new descriptor. For as long as the panel's
 * lifetime lasts, that descriptor is stored in a field, and RefreshView uses it. UI services come
 * in lazily and are resolved synchronously only when a panel is created.
 */
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Components;
using JetBrains.DataFlow;
using JetBrains.IDE.ResultList;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.UIInteractive.Ide.TreeGridBrowser;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ObjectBrowser;
using JetBrains.MelbeTra.Resources.Shell;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Internal.TypeBrowser
{
  [SolutionComponent]
  public class TypeBrowser
  {
    private readonly ISolution mySolution;
    private readonly ILazy<IActionBarManager> myActionBarManager;
    private readonly ILazy<ResultListManager> myResultListManager;
    private readonly ILazy<IWindowsHookManager> myHookManager;
    private readonly ILazy<IActionsAvailabilityService> myActionsAvailabilityService;

    /// <summary>
    /// Holds the descriptor of the live view, or null when no view exists, so that RefreshView
    /// knows what to refresh.
    /// </summary>
    private TypeBrowserDescriptor myDescriptor;
    
    public TypeBrowser(ISolution solution, ILazy<IActionBarManager> actionBarManager, ILazy<ResultListManager> resultListManager, ILazy<IWindowsHookManager> hookManager, ILazy<IActionsAvailabilityService> actionsAvailabilityService)
    {
      mySolution = solution;
      myActionBarManager = actionBarManager;
      myResultListManager = resultListManager;
      myHookManager = hookManager;
      myActionsAvailabilityService = actionsAvailabilityService;
    }
    
    /// <summary>
    /// Each call creates a new descriptor and replaces any descriptor stored earlier, so after
    /// several calls only the latest view is refreshed.
    /// </summary>
    internal TreeGridBrowserPanel CreateView(Lifetime lifetime, IUIApplication uiApplication)
    {
      var descriptor = new TypeBrowserDescriptor(mySolution);
      // The descriptor's own lifetime definition is terminated once the view's lifetime ends.
      lifetime.AddAction(() => descriptor.LifetimeDefinition.Terminate());
      // The bracket sets the field right away and clears it when the lifetime ends, so a closed
      // view is never refreshed.
      lifetime.AddBracket(() => myDescriptor = descriptor, () => myDescriptor = null);

      return new TreeGridBrowserPanel(lifetime, descriptor, uiApplication, myActionBarManager.GetValueSync(), myResultListManager.GetValueSync(), myHookManager.GetValueSync(), myActionsAvailabilityService.GetValueSync());
    }

    /// <summary>
    /// Does nothing when no view is open, because the field is null then.
    /// </summary>
    public void RefreshView()
    {
      myDescriptor?.Refresh();
    }
  }
}
