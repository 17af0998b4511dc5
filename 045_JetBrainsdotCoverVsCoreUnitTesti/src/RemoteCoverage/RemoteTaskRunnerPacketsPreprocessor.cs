/*
 * Rewrites file paths inside packets from remote test runs. Runs are registered under their run id
 * together with their host controller. PreprocessPacket looks the run up by id and has that
 * controller substitute each path in the packet's remote task. Packets with no remote task, or for
 * an unregistered run id, pass through unchanged, and the run map is locked on every access.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.MelbeTra.UnitTestFramework.Launch;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
    [ShellComponent]
    internal class RemoteTaskRunnerPacketsPreprocessor : IRemoteTaskRunnerPacketsPreprocessor
    {
        /// <summary>
        /// Keyed by run id; registering the same id again replaces the earlier entry.
        /// </summary>
        private readonly IDictionary<string, RunInfo> myRuns = new Dictionary<string, RunInfo>();

        public void RegisterRun(IUnitTestRun run, ITaskRunnerHostController controller)
        {
            lock (myRuns)
            {
                myRuns[run.Id] = new RunInfo(run, controller);
            }
        }

        public void UnregisterRun(IUnitTestRun run)
        {
            lock (myRuns)
            {
                myRuns.Remove(run.Id);
            }
        }

        public void PreprocessPacket(string runId, PacketData packetData)
        {
            if (packetData.RemoteTask == null)
                return;

            RunInfo runInfo;
            // The lock covers only the lookup; the substitution below runs outside it on the
            // RunInfo already fetched, even if the run is unregistered in the meantime.
            lock (myRuns)
            {
                if (!myRuns.TryGetValue(runId, out runInfo))
                    return;
            }

            packetData.RemoteTask.SubstitutePaths(oldPath => runInfo.Controller.SubstituteRemoteTaskPath(runInfo.Run, oldPath, true));
        }

        private class RunInfo
        {
            public IUnitTestRun Run { get; }

            public ITaskRunnerHostController Controller { get; }

            public RunInfo(IUnitTestRun run, ITaskRunnerHostController controller)
            {
                Run = run;
                Controller = controller;
            }
        }
    }
}
