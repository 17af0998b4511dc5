/*
 * Shows each coverage workspace in its own tab of the coverage results browser tool window and
 * reports which workspace's tab is active. The constructor finds the tabbed window class,
 * registers placeholder content for when no tab exists, and derives ActiveWorkspaceId from the
 * active tab. It also lets each tab's presenter refuse closing. ShowWorkspaceToolWindow builds the
 * content, registers a tab, and fills two dictionaries that the constructor's handlers read.
 * Content lives until its tab closes; then the presenter is notified and the content lifetime
 * ends.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Components;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.CoverageResultsBrowser
{
  [ShellComponent]
  internal class VisualStudioWorkspaceToolWindowManager : IWorkspaceToolWindowManager, IHideImplementation<FakeWorkspaceToolWindowManager>
  {
    private readonly Lifetime myShellLifetime;
    private readonly IThreading myThreading;
    private readonly TabbedToolWindowClass myToolWindowClass;
    /// <summary>
    /// Tab-to-presenter entries are added under each tab's content lifetime in
    /// ShowWorkspaceToolWindow; the close handler reads them to ask the presenter for confirmation.
    /// </summary>
    private readonly IDictionary<ToolWindowInstance, IWorkspacePresenter> myWorkspacePresentersMap = new Dictionary<ToolWindowInstance, IWorkspacePresenter>();
    /// <summary>
    /// Tab-to-workspace entries, filled alongside the presenter map; the ActiveWorkspaceId flow
    /// reads them to turn the active tab into its workspace id.
    /// </summary>
    private readonly IDictionary<ToolWindowInstance, WorkspaceId> myWorkspaceIdsMap = new Dictionary<ToolWindowInstance, WorkspaceId>();

    public VisualStudioWorkspaceToolWindowManager(
      Lifetime shellLifetime,
      ToolWindowManager toolWindowManager,
      CoverageResultsBrowserToolWindowDescriptor coverageResultsBrowserToolWindowDescriptor,
      IColorThemeManager colorThemeManager,
      IActionManager actionManager,
      IUIApplication uiApplication)
    {
      myShellLifetime = shellLifetime;
      myThreading = uiApplication.Threading;
      ActiveWorkspaceId = new Property<WorkspaceId>(shellLifetime, "VisualStudioWorkspaceToolWindowManager.ActiveWorkspaceId");

      // The descriptor must resolve to a tabbed class, because tabs are registered per workspace
      // below; any other window type fails construction.
      myToolWindowClass = toolWindowManager.Classes[coverageResultsBrowserToolWindowDescriptor] as TabbedToolWindowClass;
      if (myToolWindowClass == null)
        throw new ApplicationException("Expected tabbed tool window");
      myToolWindowClass.RegisterEmptyContent(shellLifetime,
        componentContentLifetime => new Views.CoverageResultsBrowserEmptyContent(
          componentContentLifetime, colorThemeManager, actionManager, uiApplication));
      // With no active tab the id becomes null; a tab not yet in the map yields the default from
      // GetValueSafe.
      myToolWindowClass.ActiveInstance.FlowInto(shellLifetime, ActiveWorkspaceId,
        toolWindowInstance => toolWindowInstance == null
          ? null
          : myWorkspaceIdsMap.GetValueSafe(toolWindowInstance));
      // When several tabs close at once, the first presenter that refuses cancels the whole close
      // and the remaining tabs are not asked; tabs without a presenter never block closing.
      myToolWindowClass.QueryCloseInstances.Advise(shellLifetime,
        args =>
        {
          foreach (var instance in args.InstancesToClose)
          {
            if (myWorkspacePresentersMap.TryGetValue(instance, out var workspacePresenter))
            {
              args.Cancel = !workspacePresenter.ConfirmClosing();
              if (args.Cancel)
                return;
            }
          }
        });
    }

    public IProperty<WorkspaceId> ActiveWorkspaceId { get; }

    public void ShowWorkspaceToolWindow(
      WorkspaceId workspaceId,
      Func<Lifetime, IWorkspacePresentation> createContent)
    {
      // Tab creation goes through the UI application's threading and is tied to the shell
      // lifetime, so nothing runs after shutdown.
      myThreading.ExecuteOrQueue(myShellLifetime, "ShowWorkspaceToolWindow", () =>
      {
        // The content lifetime is a child of the shell lifetime: it ends when the tab closes (see
        // the action below) or, at the latest, with the shell.
        var contentLifetimeDefinition = DataFlow.Lifetimes.Define(myShellLifetime);
        var presentation = createContent(contentLifetimeDefinition.Lifetime);
        var presenter = presentation.GetComponent<IWorkspacePresenter>();
        var view = presentation.GetComponent<IWorkspaceView>();

        var toolWindowInstance = myToolWindowClass.RegisterInstance(myShellLifetime,
          presenter.PresentableName,
          null, (l, toolWindowInstance) =>
          {
            // Opts this tab into the close query that the constructor's QueryCloseInstances
            // handler answers.
            toolWindowInstance.QueryClose.Value = true;
            // Lets the presenter bring its tab forward and keep the tab title in step with its
            // name for as long as the tab exists.
            presenter.ActivationRequested.Advise(l, () => toolWindowInstance.Show());
            presenter.PresentableNameChanged.Advise(l, () => toolWindowInstance.Title.Value = presenter.PresentableName);
            // The presenter is told first, while its content lifetime is still alive, and only
            // then is that lifetime terminated.
            toolWindowInstance.Lifetime.AddAction(() =>
            {
              presenter.OnBeforeClosed();
              contentLifetimeDefinition.Terminate();
            });
            myWorkspacePresentersMap.Add(l, toolWindowInstance, presenter);
            myWorkspaceIdsMap.Add(l, toolWindowInstance, workspaceId);
            return view.Control;
          });
        // Forces the tab's control to be built before showing, so the view created above is
        // attached straight away.
        toolWindowInstance.EnsureControlCreated().Show();
      });
    }
  }
}
