/*
 * Shows each coverage workspace as a document window in the tab-well docking manager, and reports
 * which workspace is active. Each window gets its own child lifetime that ends when the window
 * closes. The presenter's activation and name events are wired to the window, and the window is
 * mapped to its workspace id. ActiveWorkspaceId follows the docking manager's active window
 * through that map.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Windows;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.Util;


namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerWorkspaceToolWindowManager : IWorkspaceToolWindowManager,
                                                              IHideImplementation<FakeWorkspaceToolWindowManager>
  {
    [NotNull] private readonly ITabWellDockingManager myDockingManager;
    [NotNull] private readonly IUIApplication myUIApplication;
    [NotNull] private readonly Lifetime myLifetime;

    /// <summary>
    /// Entries are added in ShowWorkspaceToolWindow and removed when that window's lifetime ends.
    /// </summary>
    private readonly IDictionary<FramedWindowBase, WorkspaceId> myWorkspaceIdsMap =
      new Dictionary<FramedWindowBase, WorkspaceId>();

    public StandaloneRunnerWorkspaceToolWindowManager(Lifetime lifetime,
                                                      [NotNull] ITabWellDockingManager dockingManager,
                                                      [NotNull] IUIApplication uiApplication)
    {
      myLifetime = lifetime;
      myDockingManager = dockingManager ?? throw new ArgumentNullException("dockingManager");
      myUIApplication = uiApplication ?? throw new ArgumentNullException("uiApplication");
      ActiveWorkspaceId = new Property<WorkspaceId>(lifetime, "StandaloneRunnerWorkspaceToolWindowManager.ActiveWorkspaceId");
      // GetValueSafe yields null for a window not in the map, such as the welcome screen window,
      // so ActiveWorkspaceId is null then.
      myDockingManager.ActiveWindow.FlowInto(lifetime, ActiveWorkspaceId,
        window => window == null ? null : myWorkspaceIdsMap.GetValueSafe(window));
    }

    public void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent)
    {
      // Runs now unless a reentrancy guard is active, in which case it is queued; callers cannot
      // rely on the window existing when this returns.
      myUIApplication.ShellLocks.ReentrancyGuard.ExecuteOrQueue("StandaloneRunnerWorkspaceToolWindowManager.ShowWorkspaceToolWindow", 
      ()=>
      {
        // A child of the component lifetime, so the window's subscriptions and map entry end
        // either when the window closes or when the shell lifetime ends.
        var lifetimeDefinition = Lifetime.Define(myLifetime);

        var workspacePresentation = createContent(lifetimeDefinition.Lifetime);
        var presenter = workspacePresentation.GetComponent<IWorkspacePresenter>();
        var view = workspacePresentation.GetComponent<IWorkspaceView>();

        var documentWindow = myDockingManager.CreateDocumentWindow(lifetimeDefinition.Lifetime,
          presenter.PresentableName, null);

        // The presenter can bring its window to the front by raising ActivationRequested.
        presenter.ActivationRequested.Advise(lifetimeDefinition.Lifetime, () => documentWindow.Activate(true));

        presenter.PresentableNameChanged.Advise(lifetimeDefinition.Lifetime,
          () => documentWindow.Title = presenter.PresentableName);

        documentWindow.Content = new EitherControl(view.Control);

        documentWindow.Activate(true);

        // The presenter is told before the lifetime ends, while its subscriptions are still live;
        // terminating then closes the window's subscriptions and removes the map entry.
        documentWindow.Frame.Closed.Advise(lifetimeDefinition.Lifetime,
          () =>
          {
            presenter.OnBeforeClosed();
            lifetimeDefinition.Terminate();
          });

        // Uses the lifetime-bound Add, so the entry exists only while this window's lifetime
        // lasts.
        myWorkspaceIdsMap.Add(lifetimeDefinition.Lifetime, documentWindow, workspaceId);
      });
    }

    public IProperty<WorkspaceId> ActiveWorkspaceId { get; }
  }
}
