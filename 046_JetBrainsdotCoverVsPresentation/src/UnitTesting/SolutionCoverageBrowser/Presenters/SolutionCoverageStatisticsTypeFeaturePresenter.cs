/*
 * Tracks which scope of coverage statistics is shown (all tests, the active session, or the tests
 * selected in it) and, on each change, points the coverage tree at that scope and works out
 * whether any tests in it lack coverage info. The StatisticsType property drives everything
 * through ForEachValue handlers, each running under its own lifetime, so a new type or a new
 * active session ends the previous handler's subscriptions and background work. Heavy checks run
 * on the threading task factory, and their results are written back through the guarded
 * main-thread scheduler. Only the statistics type is saved and restored as state, and the popup
 * collects the matching tests in the background for whatever scope is current.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Workspace.Contract;
using JetBrains.dotCover.Workspace.Contract.UnitTesting;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface;
using JetBrains.dotCover.Shared.Logging;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestExplorer.Actions;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Threading;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Vs.Presentation.UnitTesting.PopupTestsViewer.ViewModels;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters
{
  [SnapshotPresentationComponent]
  internal class SolutionCoverageStatisticsTypeFeaturePresenter : SolutionCoverageSnapshotFeaturePresenterBase, ISolutionCoverageStatisticsTypeFeaturePresenter
  {
    private readonly Lifetime myLifetime;
    [NotNull] private readonly IUnitTestsCoverageTreeConfigurator myUnitTestsCoverageTreeConfigurator;
    [NotNull] private readonly IActionManager myActionManager;
    [NotNull] private readonly IThreading myThreading;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly IUnitTestSessionConductor myUnitTestSessionConductor;
    /// <summary>
    /// This field and the next two are assigned only when the presentation context supplies a
    /// session conductor; otherwise the constructor returns before reaching them.
    /// </summary>
    [NotNull] private readonly ISolutionCoverageMissingCoverageInfoTracker myMissingCoverageInfoTracker;
    [NotNull] private readonly PopupTestsViewer.PopupTestsViewer myPopupTestsViewer;
    [NotNull] private readonly ISolutionCoverageNotificationsSink myNotificationsSink;

    public SolutionCoverageStatisticsTypeFeaturePresenter(
      Lifetime lifetime, [NotNull] IWorkspaceContext workspaceContext, [NotNull] IWorkspacePresentationContext workspacePresentationContext,
      [NotNull] IUnitTestsCoverageTreeConfigurator unitTestsCoverageTreeConfigurator,
      [NotNull] IWorkspaceSignalReceiver signalReceiver,
      [NotNull] IActionManager actionManager,
      [NotNull] IThreading threading, [NotNull] ILogger logger)
      : base(workspaceContext)
    {
      myLifetime = lifetime;
      myUnitTestsCoverageTreeConfigurator = unitTestsCoverageTreeConfigurator;
      myActionManager = actionManager;
      myThreading = threading;
      myLogger = logger;
      // The public properties are created before the early return below, so they exist and hold
      // default values even when no session conductor is available.
      StatisticsType = new Property<StatisticsType>(lifetime, "SolutionCoverageStatisticsTypeFeaturePresenter.StatisticsType");
      SessionsExist = new Property<bool>(lifetime, "SolutionCoverageStatisticsTypeFeaturePresenter.SessionsExist");
      ActiveSessionName = new Property<string>(lifetime, "SolutionCoverageStatisticsTypeFeaturePresenter.ActiveSessionName");
      ActiveSessionHasSelectedTests = new Property<bool>(lifetime, "SolutionCoverageStatisticsTypeFeaturePresenter.ActiveSessionHasSelectedTests");
      TestsWithMissingCoverageInfoFound = new Property<bool>(lifetime, "SolutionCoverageStatisticsTypeFeaturePresenter.TestsWithMissingCoverageInfoFound");
      // Without a session conductor none of the subscriptions below are made, and the properties
      // never change from their defaults.
      if (!workspacePresentationContext.TryGetValue(out myUnitTestSessionConductor))
        return;
      myMissingCoverageInfoTracker = workspacePresentationContext.GetValue<ISolutionCoverageMissingCoverageInfoTracker>();
      myPopupTestsViewer = workspacePresentationContext.GetValue<PopupTestsViewer.PopupTestsViewer>();
      myNotificationsSink = workspacePresentationContext.GetValue<ISolutionCoverageNotificationsSink>();
      var unitTestSessionRepository = workspacePresentationContext.GetValue<IUnitTestSessionRepository>();
      // Called once up front so SessionsExist is correct before the first create or destroy event
      // arrives.
      UpdateSessionsExist();
      unitTestSessionRepository.SessionCreated.Advise(lifetime, UpdateSessionsExist);
      unitTestSessionRepository.SessionDestroyed.Advise(lifetime, UpdateSessionsExist);
      void UpdateSessionsExist() => SessionsExist.Value = unitTestSessionRepository.Query().Any();
      myUnitTestSessionConductor.ActiveSession.ForEachValue(lifetime,
        delegate(Lifetime sessionActivityLifetime, IUnitTestSessionTreeViewModelBase sessionViewModel)
        {
          // With no active session the null-conditional yields a null name, and the selected-tests
          // flag is reset below.
          ActiveSessionName.Value = sessionViewModel?.Session.Name.Value;
          if (sessionViewModel == null)
          {
            ActiveSessionHasSelectedTests.Value = false;
            return;
          }
          // Bound to sessionActivityLifetime, so the selection of a session that is no longer
          // active stops feeding the flag; a null or empty selection gives false.
          sessionViewModel.SelectedElements.FlowInto(sessionActivityLifetime, ActiveSessionHasSelectedTests,
            elements => !elements.IsNullOrEmpty());
        }
      );
      // Each new statistics type value ends the lifetime of the previous one, which removes that
      // mode's subscriptions before the new mode sets up its own.
      StatisticsType.ForEachValue(lifetime, delegate(Lifetime statisticsTypeLifetime, StatisticsType statisticsType)
      {
        if (statisticsType == Presenters.Interface.StatisticsType.AllTests)
        {
          WhenStatisticsTypeIsAllTests(statisticsTypeLifetime);
          return;
        }

        // Both session-based modes open the unit test sessions window, then react to the active
        // session for as long as this type stays selected.
        OpenUnitTestSessions();
        myUnitTestSessionConductor.ActiveSession.ForEachValue(statisticsTypeLifetime,
          delegate(Lifetime activeSessionLifetime, IUnitTestSessionTreeViewModelBase sessionViewModel)
          {
            if (sessionViewModel == null)
            {
              TestsWithMissingCoverageInfoFound.Value = false;
              // With no active session the session group is cleared by passing null, and a fault
              // is only logged.
              var task = unitTestsCoverageTreeConfigurator.SetUnitTestSessionTotalGroupAsActiveAsync(null);
              task.ContinueWith(t => logger.LogAggregatedException(t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
              return;
            }
            // Any type other than SelectedSession reaching this point takes the selected-elements
            // path.
            if (statisticsType == Presenters.Interface.StatisticsType.SelectedSession)
              WhenStatisticsTypeIsSelectedSession(activeSessionLifetime, sessionViewModel);
            else
              WhenStatisticsTypeIsSelectedElements(activeSessionLifetime, sessionViewModel);
          });
      });
    }

    public Type GetStateType() =>
      typeof(SolutionCoverageStatisticsTypeFeaturePresenterState);

    /// <summary>
    /// Only the current statistics type is captured; session and selection data are not part of the
    /// state.
    /// </summary>
    public IFeaturePresenterState GetState() =>
      new SolutionCoverageStatisticsTypeFeaturePresenterState(StatisticsType.Value);

    public bool TryRestoreState(IFeaturePresenterState state)
    {
      // A state of another type is rejected without touching StatisticsType.
      if (!(state is SolutionCoverageStatisticsTypeFeaturePresenterState statisticsTypeFeaturePresenterState))
        return false;
      StatisticsType.Value = statisticsTypeFeaturePresenterState.StatisticsType;
      return true;
    }

    public void InitializeSate()
    {
    }

    public int StateRestoringPriority => 301;

    public IProperty<StatisticsType> StatisticsType { get; }

    public IProperty<bool> SessionsExist { get; }

    public IProperty<string> ActiveSessionName { get; }

    public IProperty<bool> ActiveSessionHasSelectedTests { get; }

    public void OpenUnitTestSessions() =>
      myActionManager.ExecuteActionGuarded<ShowUnitTestSessionsAction>(myLifetime);

    public void OpenUnitTestExplorer() =>
      myActionManager.ExecuteActionGuarded<ShowUnitTestExplorerAction>(myLifetime);

    public IProperty<bool> TestsWithMissingCoverageInfoFound { get; }

    public void ShowTestsWithMissingCoverageInfo(PopupWindowContextSource popupWindowContextSource)
    {
      // The collector and caption builder are handed to the popup, which calls them itself; no
      // data rules are supplied.
      myPopupTestsViewer.ShowTests(CollectTestsWithMissingCoverageInfoAsync, BuildPopupTestsViewerCaption,
        () => new List<IDataRule>(), null, popupWindowContextSource);
    }

    private Task CollectTestsWithMissingCoverageInfoAsync(
      Lifetime lifetime, ICollection<Pair<IUnitTestElement, IUnitTestSession>> testsSink)
    {
      // All inputs are read on the calling thread before the background task starts, so the task
      // works on a fixed snapshot even if the type, session or selection changes meanwhile.
      var sessionsWithMissingCoverageInfo = myMissingCoverageInfoTracker.SessionsWithMissingCoverageInfo.ToList();
      var statisticsType = StatisticsType.Value;
      var activeSession = myUnitTestSessionConductor.ActiveSession.Value?.Session;
      var selectedElements = myUnitTestSessionConductor.ActiveSession.Value?.SelectedElements.Value?.ToList();
      var task = myThreading.Tasks.StartNew(lifetime, () =>
      {
        switch (statisticsType)
        {
          case Presenters.Interface.StatisticsType.AllTests:
            foreach (var s in sessionsWithMissingCoverageInfo)
              CollectTests(s);
            break;
          case Presenters.Interface.StatisticsType.SelectedSession:
            // Returning from the lambda ends the task with nothing added to the sink.
            if (activeSession == null)
              return;
            CollectTests(activeSession);
            break;
          case Presenters.Interface.StatisticsType.SelectedTests:
            if (selectedElements == null)
              return;
            // Only the selected elements of the active session that the tracker reports as missing
            // info are added, each paired with that session.
            foreach (var el in selectedElements.Where(
                       e => myMissingCoverageInfoTracker.TestCoverageInfoIsMissing(activeSession, e)))
            {
              // Checked on every item so that ending the task's lifetime can interrupt a long
              // scan.
              InterruptableActivityCookie.CheckAndThrow();
              testsSink.Add(Pair.Of(el, activeSession));
            }

            break;
        }

        return;

        void CollectTests(IUnitTestSession s)
        {
          foreach (var e in s.Elements.Where(e => myMissingCoverageInfoTracker.TestCoverageInfoIsMissing(s, e)))
          {
            InterruptableActivityCookie.CheckAndThrow();
            testsSink.Add(Pair.Of(e, s));
          }
        }
      });
      // A fault is logged here, and the same task is still returned, so the popup sees its
      // outcome.
      task.ContinueWith(
        t => myLogger.LogAggregatedException(t.Exception),
        TaskContinuationOptions.OnlyOnFaulted);
      return task;
    }

    /// <summary>
    /// Only the total is shown: 1 gives "1 test" and 3 gives "3 tests"; the failed and outdated
    /// counts are ignored.
    /// </summary>
    private static RichText BuildPopupTestsViewerCaption(int totalTestsCount, int failedTestsCount,
      int outdatedTestsCount) =>
      new RichText("There is no actual coverage info for ")
        .Append($"{totalTestsCount}", new TextStyle(FontStyle.Bold))
        .Append($" test{(totalTestsCount == 1 ? "" : "s")}", TextStyle.Default);

    /// <summary>
    /// In all-tests mode the total group becomes active, and the missing-info flag is published
    /// only once every tracked session is idle.
    /// </summary>
    private void WhenStatisticsTypeIsAllTests(Lifetime lifetime)
    {
      var t = myUnitTestsCoverageTreeConfigurator.SetTotalGroupAsActiveAsync();
      t.ContinueWith(t2 => myLogger.LogAggregatedException(t2.Exception), TaskContinuationOptions.OnlyOnFaulted);
      // If any tracked session is still running, the check waits for the first such session to go
      // idle and then runs again; with sessions A idle and B running it waits on B, and only when
      // none is running does it set the flag from whether the tracked set is non-empty.
      void CheckSessionsAreIdle()
      {
        var firstNotIdlingSession = myMissingCoverageInfoTracker.SessionsWithMissingCoverageInfo
          .FirstOrDefault(s => !s.IsIdle.Value);
        if (firstNotIdlingSession != null)
        {
          firstNotIdlingSession.IsIdle.WhenTrueOnce(lifetime, OnSessionIdle);
          return;
        }

        TestsWithMissingCoverageInfoFound.Value = myMissingCoverageInfoTracker
          .SessionsWithMissingCoverageInfo.Count > 0;
      }

      // The idle callback is marshalled through ExecuteOrQueue, and the lifetime check drops it if
      // the mode changed before it ran.
      void OnSessionIdle() => myThreading.ExecuteOrQueue("SolutionCoverageStatisticsTypeFeaturePresenter.OnSessionIdle",
        () =>
        {
          if (lifetime.IsTerminated)
            return;
          CheckSessionsAreIdle();
        }
      );
      // One check runs right away; any later addition to or removal from the tracked sessions
      // triggers another check.
      CheckSessionsAreIdle();
      myMissingCoverageInfoTracker.SessionsWithMissingCoverageInfo.AddRemove.Advise_NoAcknowledgement(lifetime,
        args => CheckSessionsAreIdle());
    }

    /// <summary>
    /// In selected-session mode the session's total group becomes active, and the flag reflects
    /// whether this session is among those tracked as missing info.
    /// </summary>
    private void WhenStatisticsTypeIsSelectedSession(Lifetime lifetime,
      IUnitTestSessionTreeViewModelBase sessionViewModel)
    {
      var t = myUnitTestsCoverageTreeConfigurator.SetUnitTestSessionTotalGroupAsActiveAsync(
        sessionViewModel.Session.Id);
      t.ContinueWith(t2 => myLogger.LogAggregatedException(t2.Exception), TaskContinuationOptions.OnlyOnFaulted);
      void CheckIfSessionIsIdleAndHasTestsWithMissingInfo()
      {
        // While the session is running the flag is left as is and the check is deferred until the
        // session next becomes idle.
        if (sessionViewModel.Session.IsIdle.Value)
          TestsWithMissingCoverageInfoFound.Value =
            myMissingCoverageInfoTracker.SessionsWithMissingCoverageInfo.Contains(sessionViewModel.Session);
        else
          sessionViewModel.Session.IsIdle.WhenTrueOnce(lifetime, OnSessionIdle);
      }

      void OnSessionIdle() => myThreading.ExecuteOrQueue("SolutionCoverageStatisticsTypeFeaturePresenter.OnSessionIdle",
        () =>
        {
          if (lifetime.IsTerminated)
            return;
          CheckIfSessionIsIdleAndHasTestsWithMissingInfo();
        }
      );
      CheckIfSessionIsIdleAndHasTestsWithMissingInfo();
      myMissingCoverageInfoTracker.SessionsWithMissingCoverageInfo.AddRemove.Advise_NoAcknowledgement(lifetime,
        delegate(AddRemoveEventArgs<IUnitTestSession> args)
        {
          // Sessions are matched by Id, so changes to other sessions in the tracked set are
          // ignored.
          if (args.Value.Id == sessionViewModel.Session.Id)
            CheckIfSessionIsIdleAndHasTestsWithMissingInfo();
        });
    }

    /// <summary>
    /// In selected-tests mode the coverage tree is filtered to the analyzable ids of the selected
    /// elements, and the flag reflects whether any selected element lacks info.
    /// </summary>
    private void WhenStatisticsTypeIsSelectedElements(Lifetime lifetime,
      IUnitTestSessionTreeViewModelBase sessionViewModel)
    {
      // Selection changes are grouped over 200 ms, so a quick run of clicks leads to one
      // recalculation instead of one per click.
      var groupingEvent =
        myThreading.CreateGroupingEvent(lifetime, "SolutionCoverageStatisticsTypeFeaturePresenter.SelectionChanged",
          TimeSpan.FromMilliseconds(200));
      var selectedElements = new Property<IEnumerable<IUnitTestElement>>(lifetime,
        "SolutionCoverageStatisticsTypeFeaturePresenter.SelectedElements");
      sessionViewModel.SelectedElements.FlowIntoViaGroupingEvent(lifetime, selectedElements, groupingEvent);
      // Each new selection ends selectionLifetime for the previous one, which cancels its
      // background work and its subscriptions.
      selectedElements.ForEachValue(lifetime, delegate(Lifetime selectionLifetime, IEnumerable<IUnitTestElement> elements)
      {
        var elementsList = elements?.AsIReadOnlyList();
        // A null or empty selection sets an empty element filter and skips the missing-info
        // checks.
        if (elementsList.IsNullOrEmpty())
        {
          var t = myUnitTestsCoverageTreeConfigurator.SetActiveElementsAsync(sessionViewModel.Session.Id,
            CustomEnumerable.Empty<UnitTestPersistentElementId>());
          t.ContinueWith(t2 => myLogger.LogAggregatedException(t2.Exception), TaskContinuationOptions.OnlyOnFaulted);
          return;
        }

        var analyzableElementsProvider = sessionViewModel.Solution.GetComponent<ISolutionCoverageAnalyzableElementsProvider>();
        // Mapping the selection to analyzable element ids runs off the main thread.
        var task = myThreading.Tasks.StartNew(selectionLifetime, () =>
        {
          return analyzableElementsProvider.GetAnalyzableElementIds(elementsList);
        });
        // On the main thread, a fault from the lookup is rethrown and a superseded selection
        // cancels the step; otherwise the filter is applied, and Unwrap exposes the inner task as
        // the single result.
        var setCoverageFilterTask = task.ContinueWith(t =>
        {
          if (t.Exception != null)
            throw t.Exception;
          if (selectionLifetime.IsTerminated)
            throw new OperationCanceledException();
          return myUnitTestsCoverageTreeConfigurator.SetActiveElementsAsync(sessionViewModel.Session.Id,
            t.Result.ToCustomEnumerable());
        }, CancellationToken.None, TaskContinuationOptions.None, myThreading.Tasks.GuardedMainThreadScheduler).Unwrap();
        setCoverageFilterTask.ContinueWith(t => myLogger.LogAggregatedException(t.Exception),
          TaskContinuationOptions.OnlyOnFaulted);
        // The notification tracks the whole chain, from id lookup to the filter being applied.
        myNotificationsSink.AddOperationNotification("Updating counters", setCoverageFilterTask);
        // Each Next on this sequence ends the previous inner lifetime, so only the most recent
        // check can publish its result.
        var missingCoverageInfoLifetimes = new SequentialLifetimes(selectionLifetime);
        CheckMissingCoverageInfo();
        myMissingCoverageInfoTracker.CoverageInfoChanged.Advise(selectionLifetime, CheckMissingCoverageInfo);
        // WhenTrue fires on every switch to idle, not just once, so the check reruns after each
        // test run.
        sessionViewModel.Session.IsIdle.WhenTrue(selectionLifetime, OnSessionIdle);
        return;

        // Queued work is dropped if the selection was replaced before it ran.
        void OnSessionIdle(Lifetime _) =>
          myThreading.ExecuteOrQueue("SolutionCoverageStatisticsTypeFeaturePresenter.OnSessionIdle",
            () =>
            {
              if (selectionLifetime.IsTerminated)
                return;
              CheckMissingCoverageInfo();
            }
          );

        void CheckMissingCoverageInfo()
        {
          missingCoverageInfoLifetimes.Next(lt =>
          {
            var t = myThreading.Tasks.StartNew(lt, () =>
            {
              foreach (var e in elementsList)
              {
                InterruptableActivityCookie.CheckAndThrow();
                // The scan stops at the first selected element whose coverage info is missing and
                // reports true.
                if (myMissingCoverageInfoTracker.TestCoverageInfoIsMissing(sessionViewModel.Session, e))
                  return true;
              }

              return false;
            });
            t.ContinueWith(t2 =>
              myLogger.LogAggregatedException(t2.Exception), TaskContinuationOptions.OnlyOnFaulted);
            t.ContinueWith(t2 =>
            {
              if (lt.IsTerminated)
                return;
              // Results are published only while the session is idle, since a running session can
              // still change coverage info.
              if (!sessionViewModel.Session.IsIdle.Value)
                return;
              TestsWithMissingCoverageInfoFound.Value = t2.Result;
            }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion,
              myThreading.Tasks.GuardedMainThreadScheduler);
          });
        }
      });
    }
  }
}
