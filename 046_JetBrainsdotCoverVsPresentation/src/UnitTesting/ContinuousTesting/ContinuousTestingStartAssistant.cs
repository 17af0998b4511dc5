/*
 * Offers to run coverage when continuous testing switches into cover-new-and-outdated mode in a
 * unit test session. For each created session it derives a flag that is true only while continuous
 * testing is on in that mode. When the flag turns true, it queues a check to run outside guarded
 * execution. The user is asked only when the session lacks coverage info and is idle, and a yes
 * starts the routine that covers tests with missing coverage info.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting;
using JetBrains.MelbeTra.UnitTestFramework.Session;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting
{
  [SolutionComponent]
  internal class ContinuousTestingStartAssistant
  {
    public ContinuousTestingStartAssistant(
      Lifetime lifetime, 
      [NotNull] IUnitTestSessionRepository unitTestSessionRepository, 
      [NotNull] ISolutionCoverageMissingCoverageInfoTracker missingCoverageInfoTracker, 
      [NotNull] ICoverTestsWithMissingCoverageInfoRoutine coverTestsWithMissingCoverageInfoRoutine,
      [NotNull] IThreading threading)
    {
      unitTestSessionRepository.SessionCreated.Advise(lifetime, session =>
      {
        // The flag, its binding and its handler all use the session's lifetime, so they go away
        // with the session.
        var coverModeIsOn = new Property<bool>(session.Lifetime, "ContinuousTestingStartAssistant.CoverModeIsOn");
        PropertyBinding.Create2(session.Lifetime, session.ContinuousTestingIsOn, session.ContinuousTestingMode, coverModeIsOn,
          (isOn, mode) => isOn && mode == DotCoverContinuousTestingModes.CoverNewAndOutdated);

        coverModeIsOn.Change.Advise_NoAcknowledgement(session.Lifetime, args =>
        {
          // Only a change to true matters; switching the mode off does nothing.
          if (!args.New)
            return;

          threading.ExecuteOrQueueWhenNotGuarded(session.Lifetime, "ContinuousTestingStartAssistant.CoverModeIsOnUnguarded", () =>
          {
            // Skip when coverage info exists and this session is not listed as missing any. If no
            // coverage info exists at all, fall through and ask.
            if (
              missingCoverageInfoTracker.CoverageInfoExists.Value
              && !CollectionUtil.Contains(missingCoverageInfoTracker.SessionsWithMissingCoverageInfo, session)
            )
            {
              return;
            }

            // A busy session is skipped without asking.
            if (!session.IsIdle.Value)
              return;

            const string textFormat = "Coverage info for some tests in session '{0}' is absent or outdated. Do you want to start coverage analysis now?";
            if (!MessageBox.ShowYesNo(textFormat.FormatEx(session.Name.Value), ""))
              return;
            coverTestsWithMissingCoverageInfoRoutine.Execute(session);
          });
        });
      });
    }
  }
}
