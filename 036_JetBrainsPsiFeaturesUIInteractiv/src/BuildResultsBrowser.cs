/*
 * Turns solution-build results into a build session and shows them in a tool window. The
 * constructor subscribes to new builder requests only when the solution owner is real. Each
 * request's state is watched, and Handle is called once the state includes Finished. Show stores a
 * session in myLastShownBuildSession. CreateToolWindowPane binds that property, so each non-null
 * session rebuilds the panel under a read lock once PSI documents are committed.
 * CreateNewBuildSession groups event references by project, and CalculateShouldShowWindow decides
 * visibility from the silent mode and the user setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.IDE.TreeBrowser;
using JetBrains.Lifetimes;
using JetBrains.Platform.BuildEvents;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Features.SolutionBuilders.Prototype;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Legacy;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Model;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Extensions;
using JetBrains.Util;
using ILogger = JetBrains.Util.ILogger;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public partial class BuildResultsBrowser
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    [NotNull] private readonly ISolution mySolution;
    private readonly IPsiServices myPsiServices;
    private readonly UITaskExecutor myUITaskExecutor;
    private readonly IUIApplication myUIApplication;
    private readonly ISolutionBuilder mySolutionBuilder;
    private readonly ISolutionBuilderDataKeeper mySolutionBuilderDataKeeper;
    [NotNull] private readonly IShellLocks myShellLocks;
    /// <summary>
    /// When this is false, the constructor returns early. myBuildSessionsLifetimes and
    /// myToolWindowManager then stay unassigned, and no request or errors-window subscriptions
    /// exist.
    /// </summary>
    private readonly bool myToolWindowsAllowed;
    /// <summary>
    /// Each panel built by FillPanelOnCommitedDocuments advises its descriptor's Refresh on this
    /// signal for that panel's lifetime.
    /// </summary>
    private readonly ISimpleSignal myNeedRefreshTreeSignal;
    private readonly SequentialLifetimes myBuildSessionsLifetimes;
    /// <summary>
    /// Set once the tool window has become visible. Show relies on it to keep the stored session
    /// current even when it may not create a window.
    /// </summary>
    private bool myWindowExists;
    private IProperty<ShowBuildResultsMode> myShowBuildResultsModeLiveProperty;
    private IProperty<bool> myShowNewPresentation;

    [CanBeNull] private BuildSession myLastBuildSession;

    private readonly ILazy<ToolWindowManager> myToolWindowManager;

    /// <summary>
    /// The session the tool window displays. Every non-null value assigned here makes
    /// CreateToolWindowPane rebuild the panel content.
    /// </summary>
    private readonly IProperty<BuildSession> myLastShownBuildSession =
      new Property<BuildSession>("myLastShownBuildSession");

    [NotNull] private List<BuildEventReference> myLastAllBuildEvents = new List<BuildEventReference>();

    public BuildResultsBrowser(Lifetime lifetime,
      ILogger logger,
      [NotNull] ISolution solution,
      ILazy<ToolWindowManager> toolWindowManager,
      IPsiServices psiServices,
      UITaskExecutor uiTaskExecutor,
      IUIApplication uiApplication,
      ISolutionBuilder solutionBuilder,
      ISettingsStore settingsStore,
      ErrorsWindowShowRequester errorsWindowShowRequester,
      ISolutionBuilderDataKeeper solutionBuilderDataKeeper,
      IShellLocks shellLocks)
    {
      myLifetime = lifetime;
      myLogger = logger;
      mySolution = solution;
      myPsiServices = psiServices;
      myUITaskExecutor = uiTaskExecutor;
      myUIApplication = uiApplication;
      mySolutionBuilder = solutionBuilder;
      mySolutionBuilderDataKeeper = solutionBuilderDataKeeper;
      myShellLocks = shellLocks;
      myNeedRefreshTreeSignal = new SimpleSignal("myNeedRefreshTreeSignal");
      // Both settings properties follow application-wide setting changes for the component's
      // lifetime, so later checks read the current value.
      myShowBuildResultsModeLiveProperty = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide)
        .GetValueProperty(lifetime, (SolBuilderDuoViewSettings s) => s.ShowBuildResultsMode);
      myShowNewPresentation = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide)
        .GetValueProperty(lifetime, (SolBuilderDuoViewSettings s) => s.ShowNewPresentation);

      // solution.GetSolutionFilePath returns string.Empty on backend
      // so, check it isn't solution and don't try to use tool windows
      myToolWindowsAllowed = solution.GetComponent<ISolutionOwner>().IsRealSolutionOwner;
      if (!myToolWindowsAllowed) return;

      myBuildSessionsLifetimes = new SequentialLifetimes(lifetime);
      // HandleNewRequest runs for each new value of the running request.
      solutionBuilder.RunningRequest.Change.Advise_HasNew(lifetime, HandleNewRequest);

      myToolWindowManager = toolWindowManager;
      // The errors-window request passes canCreateNewWindow false, so it can update an existing
      // window but not open a new one. It does nothing while the new presentation is on.
      errorsWindowShowRequester.NeedShow.Advise(lifetime, () =>
      {
        if (myShowNewPresentation.Value) return; // do not show error window in new version of build results
        Handle(canCreateNewWindow: false, focusBuildResults: true);
      });
      lifetime.OnTermination(() =>
      {
        // This is registered only when tool windows are allowed, because myToolWindowManager is
        // assigned only on that path.
        myToolWindowManager.GetValueSync().Classes.GetItem<BuildResultsBrowserDescriptor>().Close();
      });
    }

    private void SinkWhenVisible(Lifetime lifetime, ToolWindowInstance instance)
    {
      // The flag is captured once per pane, so only the first visibility calls Handle. Later
      // visibility changes just set myWindowExists.
      var shouldRefreshOnWindowShown = true; // Only first time after showing build results after restart.
      instance.Visible.WhenTrue(lifetime, lt =>
      {
        myWindowExists = true;
        if (!shouldRefreshOnWindowShown) return;

        shouldRefreshOnWindowShown = false;
        Handle(canCreateNewWindow: false, focusBuildResults: true);
      });
    }

    private void HandleNewRequest(PropertyChangedEventArgs<SolutionBuilderRequest> requestArgs)
    {
      var req = requestArgs.New;
      // Null requests and requests whose lifetime has already ended are ignored.
      if (req == null) return;

      if (req.Lifetime.IsTerminated) return;
      if (myShowNewPresentation.Value) return; // do not show in old presentation if new one is active

      // The state subscription lives only as long as the request. Handle is called for every new
      // state value that carries the Finished flag, as long as the request has a non-default
      // runner.
      req.State.Change.Advise_HasNew(req.Lifetime, stateArgs =>
      {
        if (req.Runner.IsDefault()) return; // If request runned externally (i.e. by verifyerrors) - not show results.
        var state = stateArgs.New;
        if (!state.HasFlag(BuildRunState.Finished)) return;
        Handle(canCreateNewWindow: true, focusBuildResults: false);
      });
    }

    /// <summary>
    /// Builds a session from event references. A terminated lifetime stops the loop and returns the
    /// events added so far. An event's CustomMessage takes precedence over the loaded message.
    /// </summary>
    private static BuildSession CreateNewBuildSession(Lifetime lifetime, ISolution solution,
      IEnumerable<BuildEventReference> buildEvents, bool succeeded, bool hasCancelled, SolutionBuilderRequest solutionBuilderRequest)
    {
      var buildSession = new BuildSession(solution.SolutionFilePath.ToNativeFileSystemPath(), solution, BuildSessionTarget.Build,
        EmptyArray<FileSystemPath>.Instance, "config", "platform", succeeded, hasCancelled);
      foreach (var eventLink in buildEvents)
      {
        if (lifetime.IsTerminated)
          break;

        var buildEventElement = solutionBuilderRequest.SessionLoader.LoadEvent(eventLink.Offset);
        var message = eventLink.CustomMessage ?? buildEventElement.Message;

        var project = solutionBuilderRequest.IdToProject(buildEventElement.ProjectId);
        if (project == null)
        {
          // OLD SOLUTION BUILDER new messages with no project
          var messageNode = new SolBuildEvent(SolBuildEventKindToBugTypeConverter.Instance.ConvertBack(buildEventElement.Kind),
            new BuildEventPlainMessageHolder(message),
            null, DateTime.MinValue);
          // Events whose project id does not resolve go to the session's non-project list, without
          // a location.
          buildSession.BuildEventsNonProject.Add(messageNode);
          continue;
        }

        var projectFileLocation = project.ProjectFileLocation.ToNativeFileSystemPath();
        // Projects are matched by native project file path with a linear search, so events of one
        // project share one BuildSessionProject.
        var projectItem = buildSession.Projects.FirstOrDefault(x => x.FullPath == projectFileLocation);
        if (projectItem == null)
        {
          projectItem = new BuildSessionProject(projectFileLocation);
          buildSession.Projects.Add(projectItem);
        }

        // Missing line, column, end line or end column values fall back to their defaults.
        var message2 = new SolBuildEventWithLocation(SolBuildEventKindToBugTypeConverter.Instance.ConvertBack(buildEventElement.Kind),
          new BuildEventPlainMessageHolder(message), null, DateTime.MinValue, null, buildEventElement.FilePath,
          buildEventElement.Code, buildEventElement.TargetFramework, buildEventElement.Line.GetValueOrDefault(),
          buildEventElement.Column.GetValueOrDefault(), buildEventElement.EndLine.GetValueOrDefault(), buildEventElement.EndColumn.GetValueOrDefault(), buildEventElement.Subcategory);
        projectItem.BuildEvents.Add(message2);
      }

      return buildSession;
    }

    /// <summary>
    /// When tool windows are not allowed, this logs an error but still continues.
    /// </summary>
    private void Show(BuildSession session, bool canCreateNewWindow)
    {
      if (!myToolWindowsAllowed)
        myLogger.Error("Cannot show build results when tool windows are not allowed");

      // This returns without storing anything when it may not create a window, no session has been
      // shown and the window was never visible. If the window exists, the session is stored so the
      // bound panel refreshes, but ShowSession is skipped.
      if (!canCreateNewWindow && myLastShownBuildSession.Value == null && !myWindowExists) return;

      myLastShownBuildSession.Value = session;

      if (!canCreateNewWindow) return;

      ShowSession();
    }

    /// <summary>
    /// When IPsiFiles exists, filling is deferred until all documents are committed. Without it,
    /// the panel is filled at once.
    /// </summary>
    private void RefillPanelUnderReadlock(Lifetime lifetime, [NotNull] ContentPresenter placeholder,
      [NotNull] BuildSession session)
    {
      var files = mySolution.TryGetComponent<IPsiFiles>();
      if (files != null) // in Backend mode Psi is NULL
      {
        files.ExecuteAfterCommitAllDocuments(() =>
        {
          FillPanelOnCommitedDocuments(lifetime, placeholder, session);
        });
      }
      else
      {
        FillPanelOnCommitedDocuments(lifetime, placeholder, session);
      }
    }

    private void FillPanelOnCommitedDocuments(Lifetime lifetime, [NotNull] ContentPresenter placeholder,
      [NotNull] BuildSession session)
    {
      // The check is needed because the deferred fill can run after the session lifetime has
      // ended.
      if (lifetime.IsTerminated) return;

      // The panel is WPF content, so it must be built on the dispatcher thread.
      myShellLocks.Dispatcher.AssertAccess();

      var descriptor = new SolBuildEventsBrowserDescriptor(lifetime, session, mySolution,
        JetFunc<SolBuildEvent, BuildSessionProject>.True,
        myPsiServices, myUIApplication.Settings, myShellLocks, myUITaskExecutor);
      myNeedRefreshTreeSignal.Advise(lifetime, descriptor.Refresh);
      // Ending the session lifetime also terminates the descriptor's own lifetime definition.
      lifetime.OnTermination(() => descriptor.LifetimeDefinition.Terminate());
      var buildResultsPanel = new BuildResultsPanel(lifetime, descriptor, myUIApplication);

      // The panel is set as the placeholder's content for the session lifetime only.
      placeholder.PushDependencyPropertyValue(lifetime, ContentPresenter.ContentProperty, buildResultsPanel);
    }

    private void ShowSession()
    {
      // ShowSession opens the window only when every document is committed. Otherwise it starts an
      // async commit, and both callbacks call ShowSession again, which repeats the check.
      if (myLastShownBuildSession.Value == null) return;

      using (ReadLockCookie.Create()) // opening of the PSI commit in UI threads can bo project lock with our read lock
      {
        if (myPsiServices.Files.AllDocumentsAreCommitted) myToolWindowManager.GetValueSync().Classes.GetItem<BuildResultsBrowserDescriptor>().Show();
        else myPsiServices.Files.CommitAllDocumentsAsync(() => ShowSession(), () => ShowSession());
      }
    }

    /// <summary>
    /// FullSilent gives false. NoSilent follows the setting: with Default, a successful build with
    /// only warnings gives true, while with Errors it gives false. HideOpenWindow shows only on
    /// errors, unless the setting is Never. Any other silent mode gives false, and an unknown
    /// setting value throws.
    /// </summary>
    private static bool CalculateShouldShowWindow(SolutionBuilderRequestSilentMode silentMode,
      IProperty<ShowBuildResultsMode> showBuildResultsModeLiveProperty, bool hasWarnings, bool hasErrors,
      bool succeeded)
    {
      var shouldShowWindow = false;
      if (silentMode != SolutionBuilderRequestSilentMode.FullSilent)
      {
        if (silentMode == SolutionBuilderRequestSilentMode.NoSilent)
        {
          switch (showBuildResultsModeLiveProperty.Value)
          {
            case ShowBuildResultsMode.Never:
              break;
            case ShowBuildResultsMode.Always:
              shouldShowWindow = true;
              break;
            case ShowBuildResultsMode.Default:
              shouldShowWindow = hasWarnings || hasErrors || !succeeded;
              break;
            case ShowBuildResultsMode.Errors:
              shouldShowWindow = hasErrors || !succeeded;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }
        else if (silentMode == SolutionBuilderRequestSilentMode.HideOpenWindow)
        {
          switch (showBuildResultsModeLiveProperty.Value)
          {
            case ShowBuildResultsMode.Never:
              break;
            case ShowBuildResultsMode.Always:
              shouldShowWindow = hasErrors;
              break;
            case ShowBuildResultsMode.Default:
              shouldShowWindow = hasErrors;
              break;
            case ShowBuildResultsMode.Errors:
              shouldShowWindow = hasErrors;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
        }
      }

      return shouldShowWindow;
    }

    internal UIElement CreateToolWindowPane(Lifetime lifetime, ToolWindowInstance instance)
    {
      // The pane is watched for visibility before any content exists, so the first showing can
      // trigger Handle.
      SinkWhenVisible(lifetime, instance);
      myLogger.Verbose("TWMan has requested us render some content. ");

      var placeholder = new ContentPresenter
      {
        Name = GetType().Name + "ToolWindowPane",
      };

      // Session handler is called when last session or "show results" was changed.
      // Each session shows in separate balloon which disposes on termination.
      // Lifetime in this handler relate to session - use it in Sequential Lifetimes.
      myLastShownBuildSession.ForEachValue_NotNull(lifetime, (lt, session) =>
      {
        // Each session's panel is built under a read lock with that session's lifetime, so the
        // previous session's panel and descriptor are torn down when a new session arrives.
        myShellLocks.ExecuteWithReadLock(() => RefillPanelUnderReadlock(lt, placeholder, session));
      });

      // The placeholder is returned empty. Its content arrives through the session binding above.
      return placeholder;
    }
  }
}
