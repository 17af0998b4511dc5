/*
 * Counts the unit test launches currently running and how many are in each launch status and stage
 * status, across every session the repository creates. Each count is incremented when a launch or
 * status value appears, and decremented by an action added to that value's lifetime, so the totals
 * follow the live values. Increments go through ExecuteOrQueue and decrements through Queue on the
 * presenter's lifetime. GetTooltipLines asserts the reentrancy guard before reading the
 * dictionaries. AreRunning is derived from the running count.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.UI.RichText;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels
{
  internal class CurrentLaunchesPresenter
  {
    [NotNull] private readonly IThreading myThreading;

    /// <summary>
    /// Entries are never removed, so a status can remain at zero after its decrement;
    /// GetTooltipLines skips those.
    /// </summary>
    [NotNull] private readonly IDictionary<UnitTestLaunchStatus, int> myLaunchStatusCounters =
      new Dictionary<UnitTestLaunchStatus, int>();

    [NotNull] private readonly IDictionary<UnitTestLaunchStageStatus, int> myLaunchStageStatusCounters =
      new Dictionary<UnitTestLaunchStageStatus, int>();

    public CurrentLaunchesPresenter(Lifetime lifetime,
      IUnitTestSessionRepository unitTestSessionRepository,
      IThreading threading)
    {
      myThreading = threading;

      AreRunning = new Property<bool>(lifetime, "CurrentLaunchesPresenter.AreRunning");

      var runningLanchesCount = new Property<int>(lifetime, "CurrentLaunchesPresenter.RunningLanchesCount");
      // AreRunning is true while the count is above zero: two launches start (2), one ends (1) and
      // it stays true; the other ends (0) and it turns false.
      runningLanchesCount.FlowInto(lifetime, AreRunning, count => count > 0);

      unitTestSessionRepository.SessionCreated.Advise(
        lifetime,
        session =>
        {
          // The intersection ends subscriptions when either this presenter or the session ends,
          // whichever comes first.
          var sessionLifetime = DataFlow.Lifetimes.CreateIntersection2(
            lifetime, session.Lifetime).Lifetime;

          // Only non-null launches are counted, and each one gets its own lifetime that triggers
          // the decrement below when it ends.
          session.Launch.ForEachValue_NotNull(
            sessionLifetime,
            (launchLifetime, launch) =>
            {
              myThreading.ExecuteOrQueue(
                lifetime,
                "CurrentLaunchesPresenter.IncLaunchesCount",
                () => runningLanchesCount.Value++);

              launchLifetime.AddAction(
                () =>
                {
                  // Once the presenter's lifetime has ended, no decrement is queued.
                  if (!lifetime.IsTerminated)
                    myThreading.Queue(
                      lifetime,
                      "CurrentLaunchesPresenter.DecLaunchesCount",
                      () => runningLanchesCount.Value--);
                });

              // Each status value holds its own lifetime, so a change moves one count. Example:
              // Aborting to Aborted makes Aborting go from 1 to 0 and Aborted from 0 to 1.
              launch.Status.ForEachValue(
                launchLifetime,
                (statusLifetime,
                  status) =>
                {
                  // A status seen for the first time starts at 1 because GetValueSafe supplies the
                  // missing entry.
                  myThreading.ExecuteOrQueue(
                    lifetime,
                    "CurrentLaunchesPresenter.IncStatusCounter",
                    () => myLaunchStatusCounters[status]
                            = myLaunchStatusCounters.GetValueSafe(status) + 1);

                  statusLifetime.AddAction(
                    () =>
                    {
                      if (!lifetime.IsTerminated)
                        myThreading.Queue(
                          lifetime,
                          "CurrentLaunchesPresenter.DecStatusCounter",
                          () => myLaunchStatusCounters[status]--);
                    });
                });

              // Stage statuses are counted in a separate dictionary by the same increment and
              // decrement scheme.
              launch.StageStatus.ForEachValue(
                launchLifetime,
                (statusLifetime,
                  stageStatus) =>
                {
                  myThreading.ExecuteOrQueue(
                    lifetime,
                    "CurrentLaunchesPresenter.IncStageStatusCounter",
                    () => myLaunchStageStatusCounters[stageStatus]
                            = myLaunchStageStatusCounters.GetValueSafe(stageStatus) + 1);

                  statusLifetime.AddAction(
                    () =>
                    {
                      if (!lifetime.IsTerminated)
                        myThreading.Queue(
                          lifetime,
                          "CurrentLaunchesPresenter.DecStageStatusCounter",
                          () => myLaunchStageStatusCounters[stageStatus]--);
                    });
                });
            });
        });
    }

    public IProperty<bool> AreRunning { get; }

    /// <summary>
    /// Launch-status lines come first, then stage-status lines, each ordered by enum value. Zero
    /// counts are skipped, and statuses without text yield null and are dropped.
    /// </summary>
    public IReadOnlyList<RichText> GetTooltipLines()
    {
      myThreading.ReentrancyGuard.AssertGuarded();

      var lines = new List<RichText>();

      foreach (var kvp in myLaunchStatusCounters.OrderBy(c => c.Key))
      {
        if (kvp.Value.Equals(default(int)))
          continue;

        var statusLine = TryGetLaunchStatusTooltipLine(kvp.Key, kvp.Value);
        if (statusLine != null)
          lines.Add(statusLine);
      }

      foreach (var kvp in myLaunchStageStatusCounters.OrderBy(c => c.Key))
      {
        if (kvp.Value.Equals(default(int)))
          continue;

        var statusLine = TryGetLaunchStageStatusTooltipLine(kvp.Key, kvp.Value);
        if (statusLine != null)
          lines.Add(statusLine);
      }

      return lines;
    }

    [CanBeNull]
    private static RichText TryGetLaunchStatusTooltipLine(UnitTestLaunchStatus status,
      int launchesCount)
    {
      // Prefix form, for finished states: count 2 with "Aborted" gives "2 sessions Aborted".
      string AddSessionsCountPrefix(string s, int count)
      {
        return string.Format("{0} session{1} {2}", count, (count > 1 ? "s" : string.Empty), s);
      }

      // Only the four abort and cancel statuses produce text; any other status maps to an empty
      // string and so to null.
      var line = status switch
      {
        UnitTestLaunchStatus.Aborting => AddSessionsCountPostfix("Aborting", launchesCount),
        UnitTestLaunchStatus.Aborted => AddSessionsCountPrefix("Aborted", launchesCount),
        UnitTestLaunchStatus.Cancelling => AddSessionsCountPostfix("Cancelling", launchesCount),
        UnitTestLaunchStatus.Cancelled => AddSessionsCountPrefix("Cancelled", launchesCount),
        _ => string.Empty
      };

      return string.IsNullOrEmpty(line) ? null : new RichText(line);
    }

    [CanBeNull]
    private static RichText TryGetLaunchStageStatusTooltipLine(
      UnitTestLaunchStageStatus status,
      int launchesCount)
    {
      // Only the waiting and running stages produce text; any other stage yields null.
      var line = status switch
      {
        UnitTestLaunchStageStatus.WaitingForBuildResults => AddSessionsCountPostfix("Waiting for build results in", 
          launchesCount),
        UnitTestLaunchStageStatus.Running => AddSessionsCountPostfix("Running tests in", 
          launchesCount),
        _ => string.Empty
      };

      return string.IsNullOrEmpty(line) ? null : new RichText(line);
    }

    /// <summary>
    /// Postfix form, for ongoing states: "Running tests in" with count 1 gives "Running tests in 1
    /// session", and with count 3 gives "Running tests in 3 sessions".
    /// </summary>
    private static string AddSessionsCountPostfix(string s, int count)
    {
      return string.Format("{0} {1} session{2}", s, count, count > 1 ? "s" : string.Empty);
    }
  }
}
