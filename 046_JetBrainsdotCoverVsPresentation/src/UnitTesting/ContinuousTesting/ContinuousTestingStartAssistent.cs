/*
 * Offers to gather missing coverage when a test session enters continuous testing in the
 * CoverNewAndOutdated mode. For each new session, a derived boolean is bound to the session's
 * on/off and mode properties. Only a change of that boolean to true does anything: the check is
 * queued until the thread is not guarded, skipped unless coverage is missing for this session and
 * the session is idle, and then the user is asked before the routine runs.
 */
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.Util;
using JetBrains.Application.Threading;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting
{
  [SolutionComponent]
  internal class ContinuousTestingStartAssistent
  {
    public ContinuousTestingStartAssistent(Lifetime lifetime, IUnitTestSessionRepository unitTestSessionRepository,
                                           ISolutionCoverageMissingCoverageInfoTracker missingCoverageInfoTracker,
                                           ICoverTestsWithMissingCoverageInfoRoutine coverTestsWithMissingCoverageInfoRoutine,
                                           IThreading threading)
    {
      // The subscription lives as long as the component, while everything made per session is tied
      // to session.Lifetime, so it is dropped when that session ends.
      unitTestSessionRepository.SessionCreated.Advise(lifetime, session =>
      {
        var coverModeIsOn = new Property<bool>(session.Lifetime, "ContinuousTestingStartAssistent.CoverModeIsOn");
        // Recomputed whenever either source changes, so on with mode CoverNewAndOutdated gives
        // true, and off, or on with any other mode, gives false.
        PropertyBinding.Create2(session.Lifetime, session.ContinuousTestingIsOn, session.ContinuousTestingMode,
          coverModeIsOn, (isOn, mode) => isOn && mode == DotCoverContinuousTestingModes.CoverNewAndOutdated);

        coverModeIsOn.Change.Advise_NoAcknowledgement(session.Lifetime, args =>
        {
          // Turning the mode off never prompts and never stops anything.
          if (!args.New)
          {
            return;
          }

          // The work is scheduled against the session lifetime, so the check runs either at once
          // or later, when guarded execution ends.
          threading.ExecuteOrQueueWhenNotGuarded(session.Lifetime, "ContinuousTestingStartAssistent.CoverModeIsOnUnguarded", () =>
          {
            // Goes on only when no coverage info exists at all or this session is listed as
            // missing it.
            if (missingCoverageInfoTracker.CoverageInfoExists.Value && !missingCoverageInfoTracker.SessionsWithMissingCoverageInfo.Contains(session))
            {
              return;
            }

            if (!session.IsIdle.Value)
            {
              return;
            }

            // A "no" answer leaves the session untouched, and the prompt comes again only on the
            // next change to true.
            if (
              !MessageBox.ShowYesNo(
                $"Coverage info for some tests in session '{session.Name.Value}' is absent or outdated. Do you want to start coverage analysis now?"))
            {
              return;
            }

            coverTestsWithMissingCoverageInfoRoutine.Execute(session);
          });
        });
      });
    }
  }
}
