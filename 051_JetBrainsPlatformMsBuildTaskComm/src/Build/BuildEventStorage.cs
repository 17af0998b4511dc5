/*
 * Collects MSBuild event records from producer threads and processes them on a single consumer
 * loop that ties each project instance id back to a registered project file. AddEvent queues
 * records under a lock and signals an auto-reset event, and ProceedArgs drains the queue in
 * batches and passes each record to ProcessEventArgs. Project started events feed a
 * ProjectFileIdMapper, which maps child instance ids to the root project file. Events whose id or
 * parent id is not yet known are parked as orphans and retried when a started event maps a new id.
 * On a matching finished event, the collected records go to the registered ProjectWithEvents and
 * its wait handle is set, while user-facing events are fired to the realtime sources as soon as
 * their project can be resolved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents;
using JetBrains.Platform.MsBuild.TaskCommon.Build.Impl;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using Microsoft.Build.Framework;
using ILogger = JetBrains.Util.ILogger;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build
{
    /// <summary>
    /// Pairs a registered project's request id with its file, so user events can be fired tagged
    /// with that id.
    /// </summary>
    internal class ProjectInfo
    {
        public ProjectInfo(RdProjectId id, IPath path)
        {
            Id = id;
            Path = path;
        }

        public RdProjectId Id { get; private set; }
        public IPath Path { get; private set; }
    }

    public class BuildEventStorage
    {
        private readonly ILogger myLogger;
        private readonly ISource<OutputEventForProject> myRealtimeOutputEvents;
        private readonly ISource<BuildEventForProject> myRealtimeEvents;
        /// <summary>
        /// Guards only the myAllArgs queue, which AddEvent callers and the ProceedArgs loop share.
        /// </summary>
        private readonly object mySyncObjectForNewEvents = new object();
        /// <summary>
        /// Guards myProjectEvents and myProjectMap, which AddProjectForListening writes while the
        /// processing loop reads them; the other dictionaries and orphan lists are touched only on
        /// the ProcessEventArgs path.
        /// </summary>
        private readonly object mySyncForProjects = new object();
        /// <summary>
        /// Records collected per MSBuild project instance id, excluding user-message records; the
        /// lists of all ids sharing a root file are moved out when that project finishes.
        /// </summary>
        private readonly Dictionary<int, List<IBuildEventArgsInfo>> myArgsPerProjects = new Dictionary<int, List<IBuildEventArgsInfo>>();
        /// <summary>
        /// Projects waiting for completion, keyed by full path with case-insensitive matching; an
        /// entry is removed once its finished event has been handled.
        /// </summary>
        private readonly Dictionary<string, ProjectWithEvents> myProjectEvents = new Dictionary<string, ProjectWithEvents>(StringComparer.InvariantCultureIgnoreCase);
        private readonly Queue<IBuildEventArgsInfo> myAllArgs = new Queue<IBuildEventArgsInfo>();
        /// <summary>
        /// Auto-reset, so several AddEvent calls between waits wake the loop once; this is enough
        /// because each wake drains the whole queue.
        /// </summary>
        private readonly AutoResetEvent myNewArgsReceivedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Started events whose parent id was not mapped yet, retried whenever another started
        /// event maps a new id.
        /// </summary>
        private readonly List<ProjectStartedEventArgs> myOrphanStartedEvents = new List<ProjectStartedEventArgs>();
        private readonly List<ProjectFinishedEventArgs> myOrphanFinishedEvents = new List<ProjectFinishedEventArgs>();
        /// <summary>
        /// User-facing events parked by instance id until both the id's root file and its
        /// ProjectInfo are known.
        /// </summary>
        private readonly Dictionary<int, List<IBuildEventArgsInfoForUser>> myOrphanForUserEvents = new Dictionary<int, List<IBuildEventArgsInfoForUser>>();
        /// <summary>
        /// Unlike myProjectEvents, entries here are never removed, so user events for a project can
        /// still be routed after it has finished.
        /// </summary>
        private readonly Dictionary<string, ProjectInfo> myProjectMap = new Dictionary<string, ProjectInfo>(StringComparer.InvariantCultureIgnoreCase);

        private readonly ProjectFileIdMapper myFileIdMapper;

        public BuildEventStorage(ILogger logger, ISource<OutputEventForProject> realtimeOutputEvents, ISource<BuildEventForProject> realtimeEvents)
        {
            myLogger = logger;
            myRealtimeOutputEvents = realtimeOutputEvents;
            myRealtimeEvents = realtimeEvents;
            myFileIdMapper = new ProjectFileIdMapper(logger);
        }

        public void AddProjectForListening(ProjectWithEvents projectWithEvent)
        {
            lock (mySyncForProjects)
            {
                myLogger.Verbose("AddProjectForListening: {0}", projectWithEvent.ProjectFile);
                var fullPath = projectWithEvent.ProjectFile.FullPath;
                // Registering the same path again replaces the previous entry in both maps.
                myProjectEvents[fullPath] = projectWithEvent;
                myProjectMap[fullPath] = new ProjectInfo(projectWithEvent.RequestId, projectWithEvent.ProjectFile);
            }
        }

        public void AddEvent(IBuildEventArgsInfo argsInfo)
        {
            lock (mySyncObjectForNewEvents)
            {
                myAllArgs.Enqueue(argsInfo);
                myNewArgsReceivedEvent.Set();
            }
        }

        /// <summary>
        /// Never returns. After each wake it snapshots and clears the queue under the lock, then
        /// processes the snapshot outside the lock so AddEvent is not blocked meanwhile. A record
        /// added during processing sets the event again and is handled on the next pass.
        /// </summary>
        public void ProceedArgs()
        {
            while (true)
            {
                myNewArgsReceivedEvent.WaitOne();
                List<IBuildEventArgsInfo> list;
                lock (mySyncObjectForNewEvents)
                {
                    list = myAllArgs.ToList();
                    myAllArgs.Clear();
                }
                foreach (var argsInfo in list)
                {
                    ProcessEventArgs(argsInfo);
                }
            }
        }

        /// <summary>
        /// Runs on the ProceedArgs thread only. It stores the record under its instance id, handles
        /// project started and finished events, then routes user-facing events to the realtime
        /// sources or parks them as orphans.
        /// </summary>
        private void ProcessEventArgs(IBuildEventArgsInfo argsInfo)
        {
            myLogger.Verbose("ProcessEventArgs {0}: {1}", GetProcessAndThreadInfo(), argsInfo);
            var projId = argsInfo.ProjectInstanceId;
            List<IBuildEventArgsInfo> projArgs;
            if (!myArgsPerProjects.TryGetValue(projId, out projArgs))
            {
                projArgs = new List<IBuildEventArgsInfo>();
                myArgsPerProjects[projId] = projArgs;
            }
            // User-message records are kept out of the per-project list that is later handed to
            // the finished project.
            if (!(argsInfo is IBuildEventArgsInfoMessageForUser))
            {
                projArgs.Add(argsInfo);
            }
            var argsInfoWithEvent = argsInfo as IBuildEventArgsInfoWithMsBuildEvent;
            if (argsInfoWithEvent == null) return;
            argsInfoWithEvent.BuildEventArgs
                .Switch<ProjectStartedEventArgs>(ProcessProjectStartedEventArgs)
                .Switch<ProjectFinishedEventArgs>(finishedArgs => {
                    // A finished event whose id has no mapping yet is parked and retried in
                    // ProcessOrphanFinishedEvents after a later started event maps new ids.
                    if (!TryAddProjectFinishedEventArgs(finishedArgs))
                    {
                        myLogger.Verbose("Finished orphans added. {0} {1}", projId, finishedArgs.ProjectFile);
                        myOrphanFinishedEvents.Add(finishedArgs);
                        DumpIdState();
                    }
                    else
                    {
                        ProcessProjectFinishedEventArgs(finishedArgs);
                        ProcessOrphanUserEvents(projId);
                    }
                });

            var argsForUser = argsInfo as IBuildEventArgsInfoForUser;
            if (argsForUser == null) return;
            var fileIdMapper = myFileIdMapper as IProjectFileIdStorage;
            if (fileIdMapper == null)
                return;

            string projFile;
            // If the id has no known root file, or that file has not been registered yet, the
            // event is parked by id; ProcessOrphanUserEvents sends it once both lookups succeed.
            if (!fileIdMapper.IdToRealProjectMap.TryGetValue(projId, out projFile))
            {
                AddEventToOrphans(projId, argsForUser);
                return;
            }

            ProjectInfo projInfo;
            lock (mySyncForProjects)
            {
                if (!myProjectMap.TryGetValue(projFile, out projInfo))
                {
                    AddEventToOrphans(projId, argsForUser);
                    return;
                }
            }
            SendEvent(argsForUser, projFile, projId, projInfo, "on time");
        }

        /// <summary>
        /// If BuildDataProcessor can turn the args into a structured build event, that event is
        /// fired on the realtime event source. Otherwise the args' Message text is fired as a plain
        /// message output event. Both are tagged with the registered request id, and logMessageInfo
        /// only labels the log line.
        /// </summary>
        private void SendEvent(IBuildEventArgsInfoForUser argsForUser, string projFile, int projId, ProjectInfo projInfo, string logMessageInfo)
        {
            var rdBuildEvent = BuildDataProcessor.TryGetBuildEvent(argsForUser.BuildEventArgs, projFile);
            if (rdBuildEvent != null)
            {
                myLogger.Info("REALTIME event {0} {1} {2}", logMessageInfo, projId, rdBuildEvent);
                myRealtimeEvents.Fire(new BuildEventForProject(projInfo.Id, rdBuildEvent));
            }
            else
            {
                myLogger.Info("REALTIME message {0} {1} {2}", logMessageInfo, projId, argsForUser);
                var rdBuildOutputEvent = new RdBuildOutputEvent(RdOutputEventType.Message,
                    argsForUser.BuildEventArgs.Message);
                myRealtimeOutputEvents.Fire(new OutputEventForProject(projInfo.Id, rdBuildOutputEvent));
            }
        }

        private void AddEventToOrphans(int projId, IBuildEventArgsInfoForUser argsForUser)
        {
            List<IBuildEventArgsInfoForUser> userEvents;
            if (!myOrphanForUserEvents.TryGetValue(projId, out userEvents))
            {
                userEvents = new List<IBuildEventArgsInfoForUser>();
                myOrphanForUserEvents[projId] = userEvents;
            }
            userEvents.Add(argsForUser);
        }

        /// <summary>
        /// A newly mapped id can be the missing parent of earlier orphans, so all parked started
        /// and finished events are retried, followed by the user events parked under this id.
        /// </summary>
        private void ProcessProjectStartedEventArgs(ProjectStartedEventArgs projectStartedEventArgs)
        {
            var weHaveNewFile = TryAddProjectStartedEventArgs(projectStartedEventArgs);
            if (weHaveNewFile)
            {
                ProcessOrphanEvents();
                ProcessOrphanUserEvents(projectStartedEventArgs.BuildEventContext.ProjectInstanceId);
            }
            else
            {
                myOrphanStartedEvents.Add(projectStartedEventArgs);
            }
        }

        /// <summary>
        /// Returns whether the mapper accepted the id. For example, id 5 with parent 2, where 2
        /// maps to A.csproj, maps 5 to A.csproj and returns true, while an unmapped parent 2
        /// returns false. The myProjectEvents check here only writes a log line.
        /// </summary>
        private bool TryAddProjectStartedEventArgs(ProjectStartedEventArgs projectStartedEventArgs)
        {
            var projId = projectStartedEventArgs.BuildEventContext.ProjectInstanceId;
            var projectFile = projectStartedEventArgs.ProjectFile;
            myLogger.Verbose("Project started: {0}", projectFile);
            lock (mySyncForProjects)
            {
                if (myProjectEvents.ContainsKey(projectFile))
                {
                    myLogger.Verbose("Project started Contains: {0}", projectFile);
                }
            }
            // A missing or non-positive parent id counts as no parent, so the event's own file
            // becomes a root.
            int projParentId = 0;
            var parentInfo = projectStartedEventArgs.ParentProjectBuildEventContext;
            if (parentInfo != null && parentInfo.ProjectInstanceId > 0)
            {
                projParentId = parentInfo.ProjectInstanceId;
            }
            var weHaveNewFile = myFileIdMapper.TryProcessProjectStartedEvent(projectFile, projId, projParentId);
            if (!weHaveNewFile)
            {
                myLogger.Verbose("Started orphans added.  {0} {1} {2}", projId, projParentId, projectFile);
            }
            return weHaveNewFile;
        }

        /// <summary>
        /// Acts only if the finished event's file is registered. It gathers the records of every
        /// instance id mapped to the registered file's root, removes those lists, appends the
        /// records to the project's Args, unregisters the project and sets its wait handle.
        /// </summary>
        private void ProcessProjectFinishedEventArgs(ProjectFinishedEventArgs projectFinishedEventArgs)
        {
            myLogger.Verbose("Project finished: {0}", projectFinishedEventArgs.ProjectFile);
            var projFile = projectFinishedEventArgs.ProjectFile;
            lock (mySyncForProjects)
            {
                ProjectWithEvents projectWithEvents;
                if (!myProjectEvents.TryGetValue(projFile, out projectWithEvents))
                {
                    return;
                }
                var projFileFullPath = projectWithEvents.ProjectFile;
                var allSameIds = myFileIdMapper.GetProjectIds(projFileFullPath.FullPath);

                myLogger.Verbose("Project finished Contains: {0}. Connected ids: {1}", projectFinishedEventArgs.ProjectFile, string.Join(", ", allSameIds));

                var projAllArgs = new List<IBuildEventArgsInfo>();
                foreach (var sameId in allSameIds)
                {
                    List<IBuildEventArgsInfo> sameIdArgs;
                    if (myArgsPerProjects.TryGetValue(sameId, out sameIdArgs))
                    {
                        projAllArgs.AddRange(sameIdArgs);
                        myArgsPerProjects.Remove(sameId);
                    }
                }
                // Args are filled before the handle is set, so a waiter woken by it sees the
                // complete list.
                projectWithEvents.Args.AddRange(projAllArgs);

                // Unregistering makes a later finished event for the same path return early.
                myProjectEvents.Remove(projFile);
                projectWithEvents.WaitHandle.Set();
            }
        }

        private bool TryAddProjectFinishedEventArgs(ProjectFinishedEventArgs projectFinishedEventArgs)
        {
            var projId = projectFinishedEventArgs.BuildEventContext.ProjectInstanceId;
            return myFileIdMapper.TryProcessProjectFinishedEvent(projId);
        }

        private void ProcessOrphanEvents()
        {
            ProcessOrphanStartedEvents();
            ProcessOrphanFinishedEvents();
        }

        /// <summary>
        /// A retry that succeeds can map the parent of another orphan, so the method recurses until
        /// a pass moves nothing. For example, with orphans for grandchild 7 (parent 6) and then
        /// child 6 (parent 2), the first pass maps 6, the second maps 7, and the third ends.
        /// Removal happens after the loop because the list cannot change while it is being
        /// enumerated.
        /// </summary>
        private void ProcessOrphanStartedEvents()
        {
            var argsToMove = new List<ProjectStartedEventArgs>();
            foreach (var projectStartedEventArgs in myOrphanStartedEvents)
            {
                if (TryAddProjectStartedEventArgs(projectStartedEventArgs))
                {
                    myLogger.Verbose("Started orphans removed. {0} {1}", projectStartedEventArgs.ProjectFile, projectStartedEventArgs.BuildEventContext.ProjectInstanceId);
                    argsToMove.Add(projectStartedEventArgs);
                }
            }
            if (argsToMove.Any())
            {
                foreach (var projectStartedEventArgs in argsToMove)
                {
                    myOrphanStartedEvents.Remove(projectStartedEventArgs);
                }
                ProcessOrphanStartedEvents();
            }
        }

        /// <summary>
        /// Finished orphans whose id is now mapped are removed and completed, and the user events
        /// parked under that id are sent.
        /// </summary>
        private void ProcessOrphanFinishedEvents()
        {
            var argsToMove = new List<ProjectFinishedEventArgs>();
            foreach (var projectFinishedEventArgs in myOrphanFinishedEvents)
            {
                if (TryAddProjectFinishedEventArgs(projectFinishedEventArgs))
                {
                    myLogger.Verbose("Finished orphans removed. {0} {1}", projectFinishedEventArgs.ProjectFile, projectFinishedEventArgs.BuildEventContext.ProjectInstanceId);
                    argsToMove.Add(projectFinishedEventArgs);
                }
            }
            foreach (var projectFinishedEventArgs in argsToMove)
            {
                myOrphanFinishedEvents.Remove(projectFinishedEventArgs);
                ProcessProjectFinishedEventArgs(projectFinishedEventArgs);
                ProcessOrphanUserEvents(projectFinishedEventArgs.BuildEventContext.ProjectInstanceId);
            }
        }

        /// <summary>
        /// Sends the parked events in arrival order and drops the entry only after both lookups
        /// succeed; otherwise the events stay parked for a later call.
        /// </summary>
        private void ProcessOrphanUserEvents(int projId)
        {
            List<IBuildEventArgsInfoForUser> userEvents;
            if (myOrphanForUserEvents.TryGetValue(projId, out userEvents))
            {
                var fileIdMapper = myFileIdMapper as IProjectFileIdStorage;
                string projFile;
                if (!fileIdMapper.IdToRealProjectMap.TryGetValue(projId, out projFile))
                {
                    return;
                }
                ProjectInfo projInfo;
                lock (mySyncForProjects)
                {
                    if (!myProjectMap.TryGetValue(projFile, out projInfo))
                    {
                        return;
                    }
                }

                foreach (var eventsForUser in userEvents)
                {
                    SendEvent(eventsForUser, projFile, projId, projInfo, "after started");
                }

                myOrphanForUserEvents.Remove(projId);
            }
        }

        /// <summary>
        /// Process id and managed thread id, used to label log lines.
        /// </summary>
        private string GetProcessAndThreadInfo()
        {
            return string.Format("{0} {1}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId);
        }

        /// <summary>
        /// Logs both of the mapper's maps at verbose level when a finished event cannot be matched
        /// to a mapped id.
        /// </summary>
        private void DumpIdState()
        {
            var sb = new StringBuilder();
            var ifs = myFileIdMapper as IProjectFileIdStorage;
            if (ifs == null)
                return;

            sb.AppendLine("Dump begin");

            sb.AppendLine("IdToRealProjectMap");
            foreach (var pair in ifs.IdToRealProjectMap)
            {
                sb.AppendLine("{0} {1}", pair.Key, pair.Value);
            }

            sb.AppendLine("RealProjectToAllMap");
            foreach (var pair in ifs.RealProjectToAllMap)
            {
                sb.AppendLine("{0} {1}", pair.Key, string.Join(", ", pair.Value));
            }

            sb.AppendLine("Dump end");

            myLogger.Verbose(sb.ToString());
        }
    }
}
