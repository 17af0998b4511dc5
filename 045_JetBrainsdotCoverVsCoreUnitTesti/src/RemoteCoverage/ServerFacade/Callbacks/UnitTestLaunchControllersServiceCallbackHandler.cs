/*
 * Adds the launch-controller callbacks to the packet handling it inherits, so the remote server
 * can query and write to the local test session. The server can ask for snapshot group names
 * mapped to element ids for a run, or for the coverage-analyzable element ids of a launch. It can
 * also send a message to a launch's output. Each method resolves components from the currently
 * open solution. When the solution is closed or the run or launch id is unknown, the method logs a
 * warning and returns null or does nothing.
 */
using System.Collections.Generic;
using System.ServiceModel;
using JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.RemoteCoverageServer.Api;
using JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;
using JetBrains.Util;
using JetBrains.Util.Logging;
using LaunchOutputSeverity = JetBrains.dotCover.RemoteCoverageServer.Api.Callbacks.LaunchOutputSeverity;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade.Callbacks
{
  [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
  internal class UnitTestLaunchControllersServiceCallbackHandler :
    RemoteTaskRunnerPacketsHandler,
    IUnitTestLaunchControllersServiceCallbackContract
  {
    /// <summary>
    /// The base class keeps its logger and solution tracker private, so this class holds its own
    /// copies.
    /// </summary>
    private readonly ILogger myLogger;
    private readonly ISolutionStateTracker mySolutionStateTracker;

    public UnitTestLaunchControllersServiceCallbackHandler(
      IRemoteTaskRunnerPacketsPreprocessor remoteTaskRunnerPacketsPreprocessor,
      ITaskRunnersService remoteTaskRunnersService,
      ISolutionStateTracker solutionStateTracker)
      : base(
        remoteTaskRunnerPacketsPreprocessor,
        remoteTaskRunnersService,
        solutionStateTracker)
    {
      myLogger = Logger.GetLogger(GetType());
      mySolutionStateTracker = solutionStateTracker; 
    }

    /// <summary>
    /// Run ids are resolved with GetRun, while the other two methods resolve launch ids with
    /// GetLaunch.
    /// </summary>
    public IReadOnlyDictionary<string, IReadOnlyCollection<UnitTestPersistentElementId>> GetGroupNamesToElementIdsMap(
      string runId)
    {
      myLogger.Info("GetGroupNamesToElementIdsMap. RunId={0}", runId);
      if (mySolutionStateTracker.Solution == null)
      {
        myLogger.Warn("Solution is closed");
        // Null goes back to the server instead of an exception, so the server side has to handle a
        // missing answer.
        return null;
      }

      var unitTestLaunchManager = mySolutionStateTracker.Solution.GetComponent<IUnitTestLaunchManager>();
      IUnitTestRun unitTestRun = unitTestLaunchManager.GetRun(runId);
      if (unitTestRun == null)
      {
        myLogger.Warn("Run {0} not found", runId);
        return null;
      }

      var unitTestSessionSnapshotGroupsInfoProvider =
        mySolutionStateTracker.Solution.GetComponent<IUnitTestSessionSnapshotGroupsInfoProvider>();
      // The map comes from the groups info provider without further processing here.
      return unitTestSessionSnapshotGroupsInfoProvider.GetRawSnapshotGroupNamesToElementIdsMap(unitTestRun);
    }

    /// <summary>
    /// All elements of the launch's session are handed to the analyzable-elements provider, which
    /// returns the ids to report.
    /// </summary>
    public IReadOnlyCollection<UnitTestPersistentElementId> GetActualElementIds(string launchId)
    {
      myLogger.Info("GetActualElementIds. LaunchId={0}", launchId);
      if (mySolutionStateTracker.Solution == null)
      {
        myLogger.Warn("Solution is closed");
        return null;
      }

      var unitTestLaunchManager = mySolutionStateTracker.Solution.GetComponent<IUnitTestLaunchManager>();
      IUnitTestLaunch unitTestLaunch = unitTestLaunchManager.GetLaunch(launchId);
      if (unitTestLaunch == null)
      {
        myLogger.Warn("Launch {0} not found", launchId);
        return null;
      }

      var solutionCoverageAnalyzableElementsProvider =
        mySolutionStateTracker.Solution.GetComponent<ISolutionCoverageAnalyzableElementsProvider>();
      return solutionCoverageAnalyzableElementsProvider.GetAnalyzableElementIds(unitTestLaunch.Session.Elements);
    }

    public void WriteToLaunchOutput(
      string launchId,
      string message,
      LaunchOutputSeverity severity)
    {
      myLogger.Info("WriteToLaunchOutput. LaunchId={0}", launchId);
      if (mySolutionStateTracker.Solution == null)
      {
        myLogger.Warn("Solution is closed");
        return;
      }

      var unitTestLaunchManager = mySolutionStateTracker.Solution.GetComponent<IUnitTestLaunchManager>();
      IUnitTestLaunch unitTestLaunch = unitTestLaunchManager.GetLaunch(launchId);
      if (unitTestLaunch == null)
      {
        myLogger.Warn("Launch {0} not found", launchId);
        return;
      }

      // For example, message "done" becomes "Remote coverage analysis: done".
      var finalMessage = string.Format("Remote coverage analysis: {0}", message);
      // Severities other than the three handled cases fall through, and nothing is written.
      switch (severity)
      {
        case LaunchOutputSeverity.Info:
          unitTestLaunch.Output.Info(finalMessage);
          break;
        case LaunchOutputSeverity.Warning:
          unitTestLaunch.Output.Warn(finalMessage);
          break;
        case LaunchOutputSeverity.Error:
          unitTestLaunch.Output.Error(finalMessage);
          break;
      }
    }
  }
}
