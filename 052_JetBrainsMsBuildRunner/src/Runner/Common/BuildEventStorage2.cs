/*
 * Gathers MSBuild events from producer threads and processes them on the one consumer thread that
 * runs ProceedArgs. AddEvent only enqueues and wakes the consumer; ProceedArgs drains the queue in
 * batches and routes each event through ProcessEventArgs, which groups events by project instance
 * id. ProjectStarted events link each child instance id to the file of its top-level project. A
 * ProjectFinished event for a file registered with AddProjectForListening moves the events of all
 * that file's ids into the registration's Args and sets its WaitHandle. Setting ShouldExit ends
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using Microsoft.Build.Framework;
using ILogger = JetBrains.Util.ILogger;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class BuildEventStorage2
  {
    private readonly ILogger myLogger;
    private bool myShouldExit;

    /// <summary>
    /// The setter also sets mySyncExitEvent, so a ProceedArgs blocked in WaitAny wakes up and sees
    /// the new value.
    /// </summary>
    public bool ShouldExit
    {
      get
      {
        lock (mySyncShouldExit)
        {
          return myShouldExit;
        }
      }
      set
      {
        lock (mySyncShouldExit)
        {
          myLogger.Verbose("EXIT {0}", value);
          myShouldExit = value;
          mySyncExitEvent.Set();
        }
      }
    }

    /// <summary>
    /// This lock guards myAllArgs, mySyncForProjects guards myProjectEvents, and mySyncShouldExit
    /// guards myShouldExit. The other dictionaries have no lock and are used only on the
    /// ProceedArgs path, so ProceedArgs must run on a single thread.
    /// </summary>
    private readonly object mySyncObjectForNewEvents = new object();
    private readonly object mySyncForProjects = new object();
    private readonly object mySyncShouldExit = new object();

    private readonly Dictionary<int, List<IBuildEventArgsInfo>> myArgsPerProjects = new Dictionary<int, List<IBuildEventArgsInfo>>();
    /// <summary>
    /// Registered listeners keyed by project file, compared case-insensitively so that differently
    /// cased paths to one file match.
    /// </summary>
    private readonly Dictionary<string, ProjectWithEvents> myProjectEvents = new Dictionary<string, ProjectWithEvents>(StringComparer.InvariantCultureIgnoreCase);

    private readonly Queue<IBuildEventArgsInfo> myAllArgs = new Queue<IBuildEventArgsInfo>();
    private readonly AutoResetEvent myNewArgsReceivedEvent = new AutoResetEvent(false);
    private readonly AutoResetEvent mySyncExitEvent = new AutoResetEvent(false);

    public BuildEventStorage2()
    {
      myLogger = Logger.GetLogger(GetType());
    }

    public void AddProjectForListening(ProjectWithEvents projectWithEvent)
    {
      lock (mySyncForProjects)
      {
        myLogger.Verbose("AddProjectForListening: {0}", projectWithEvent.ProjectFile);
        myProjectEvents[projectWithEvent.ProjectFile] = projectWithEvent;
      }
    }

    public void AddEvent(IBuildEventArgsInfo argsInfo)
    {
      lock (mySyncObjectForNewEvents)
      {
        myLogger.Verbose("AddEvent {0}: {1}", GetProcessAndThreadInfo(), argsInfo);
        myAllArgs.Enqueue(argsInfo);
        // An AutoResetEvent folds several Sets into one wakeup, which is enough because the
        // consumer drains the whole queue each time it wakes.
        myNewArgsReceivedEvent.Set();
      }
    }

    public void ProceedArgs()
    {
      while (true)
      {
        WaitHandle.WaitAny(new WaitHandle[] { myNewArgsReceivedEvent, mySyncExitEvent });
        // Exit is checked before draining, so events still queued when ShouldExit turns true are
        // never processed.
        if (ShouldExit)
        {
          return;
        }
        List<IBuildEventArgsInfo> allArgs;
        // The batch is copied and cleared under the lock and processed outside it, so producers
        // are not blocked while it runs.
        lock (mySyncObjectForNewEvents)
        {
          allArgs = myAllArgs.ToList();
          myAllArgs.Clear();
        }
        foreach (var argsInfo in allArgs)
        {
          ProcessEventArgs(argsInfo);
        }
      }
    }

    /// <summary>
    /// ProjectStarted events whose parent instance id has not been seen yet, keyed by that parent
    /// id.
    /// </summary>
    private readonly Dictionary<int, List<ProjectStartedEventArgs>> myArgsWithoutParents = new Dictionary<int, List<ProjectStartedEventArgs>>();

    /// <summary>
    /// Maps each top-level project file to every instance id built under it; the next map links
    /// each id back to that file.
    /// </summary>
    private readonly IDictionary<string, JetHashSet<int>> myProjectToAllIds = new Dictionary<string, JetHashSet<int>>(StringComparer.InvariantCultureIgnoreCase);
    private readonly IDictionary<int, string> myIDToProject = new Dictionary<int, string>();

    private void ProcessEventArgs(IBuildEventArgsInfo argsInfo)
    {
      myLogger.Verbose("ProcessEventArgs {0}: {1}", GetProcessAndThreadInfo(), argsInfo);
      int prId = argsInfo.ProjectInstanceId;
      List<IBuildEventArgsInfo> args;
      if (!myArgsPerProjects.TryGetValue(prId, out args))
      {
        args = new List<IBuildEventArgsInfo>();
        myArgsPerProjects[prId] = args;
      }
      args.Add(argsInfo);

      var eventArgsInfo = argsInfo as IBuildEventArgsInfoWithMsBuildEvent;
      if (eventArgsInfo != null)
      {
        ProjectStartedEventArgs projectStartedEventArgs = eventArgsInfo.BuildEventArgs as ProjectStartedEventArgs;
        if (projectStartedEventArgs != null)
        {
          ProcessProjectStartedEventArgs(projectStartedEventArgs, prId);
        }
        else
        {
          ProjectFinishedEventArgs projectFinishedEventArgs = eventArgsInfo.BuildEventArgs as ProjectFinishedEventArgs;
          if (projectFinishedEventArgs != null)
          {
            ProcessProjectFinishedEventArgs(projectFinishedEventArgs);
          }
        }
      }
    }

    private void ProcessProjectStartedEventArgs(ProjectStartedEventArgs projectStartedEventArgs, int projId)
    {
      var file = projectStartedEventArgs.ProjectFile;
      myLogger.Verbose("Project started: {0}", file);
      lock (mySyncForProjects)
      {
        if (myProjectEvents.ContainsKey(file))
        {
          myLogger.Verbose("Project started Contains: {0}", file);
        }
      }
      // A missing context or a non-positive parent id counts as top level, with parent 0.
      int parentProjId = 0;
      var parentProjectBuildEventContext = projectStartedEventArgs.ParentProjectBuildEventContext;
      if (parentProjectBuildEventContext != null && parentProjectBuildEventContext.ProjectInstanceId > 0)
      {
        parentProjId = parentProjectBuildEventContext.ProjectInstanceId;
      }
      bool added = AddProjectIdentifiers(file, projId, parentProjId);
      // Once a project is known, any starts that were waiting on it as their parent are replayed;
      // the recursion lets each of them release its own waiting children in turn.
      if (added)
      {
        List<ProjectStartedEventArgs> argsToStart;
        if (myArgsWithoutParents.TryGetValue(projId, out argsToStart))
        {
          myLogger.Verbose("Start process args from queue for parentId: {0}", projId);
          myArgsWithoutParents.Remove(projId);
          foreach (ProjectStartedEventArgs projStartedArgs in argsToStart)
          {
            ProcessProjectStartedEventArgs(projStartedArgs, projStartedArgs.BuildEventContext.ProjectInstanceId);
          }
          myLogger.Verbose("Stop process args from queue for parentId: {0}", projId);
        }
      }
      else
      {
        // The parent is not known yet, so this start is parked under the parent id until that
        // parent's start arrives.
        List<ProjectStartedEventArgs> argsToPutInQueue;
        if (!myArgsWithoutParents.TryGetValue(parentProjId, out argsToPutInQueue))
        {
          argsToPutInQueue = new List<ProjectStartedEventArgs>();
          myArgsWithoutParents[parentProjId] = argsToPutInQueue;
        }
        myLogger.Verbose("Add project started to queue:  {0} {1} {2}", projId, parentProjId, file);
        argsToPutInQueue.Add(projectStartedEventArgs);
      }
    }

    private void ProcessProjectFinishedEventArgs(ProjectFinishedEventArgs projectFinishedEventArgs)
    {
      myLogger.Verbose("Project finished: {0}", projectFinishedEventArgs.ProjectFile);
      ProjectWithEvents projectEvents;
      var projFile = projectFinishedEventArgs.ProjectFile;
      lock (mySyncForProjects)
      {
        // Only files registered through AddProjectForListening are handled; finishes of other
        // projects leave their events in place.
        if (myProjectEvents.TryGetValue(projFile, out projectEvents))
        {
          myLogger.Verbose("Project finished Contains: {0}", projectFinishedEventArgs.ProjectFile);
          string projectFile = projectEvents.ProjectFile;
          JetHashSet<int> allIds;
          // The file must already have started as a top-level project; otherwise it has no id set
          // and an ArgumentException is thrown.
          if (!myProjectToAllIds.TryGetValue(projectFile, out allIds))
          {
            throw new System.ArgumentException(string.Format("Unknown project {0}", projectFile));
          }
          var frozenEvents = new List<IBuildEventArgsInfo>();
          // Example: root A started as id 1, with child instances 2 and 3 under it, gives the set
          // {1,2,3}. Events for all three ids move to Args and are dropped here, so later events
          // for those ids start new lists.
          foreach (int id in allIds)
          {
            List<IBuildEventArgsInfo> args;
            if (myArgsPerProjects.TryGetValue(id, out args))
            {
              frozenEvents.AddRange(args);
              myArgsPerProjects.Remove(id);
            }
          }
          projectEvents.Args.AddRange(frozenEvents);
          // Args is filled before WaitHandle is set, so a waiter sees the complete list.
          // Unregistering means a second finish of the same file is ignored unless the file is
          // registered again.
          myProjectEvents.Remove(projFile);
          projectEvents.WaitHandle.Set();
        }
      }
    }

    private bool AddProjectIdentifiers(string projFile, int projId, int parentProjId)
    {
      myLogger.Verbose("AddProjectIdentifiers {0} {1} {2}", projId, parentProjId, projFile);
      // A child takes over its parent's top-level file: if parent 1 maps to A, id 2 then maps to A
      // and joins A's id set. Returns false when the parent id is unknown.
      if (parentProjId > 0)
      {
        string projFileTmp;
        if (!myIDToProject.TryGetValue(parentProjId, out projFileTmp))
        {
          myLogger.Verbose("Can't add now {0} {1} {2}", projId, parentProjId, projFile);
          return false;
        }
        myIDToProject[projId] = projFileTmp;
        myProjectToAllIds[projFileTmp].Add(projId);
      }
      else
      {
        // At top level, a new id starts a fresh id set for its file and replaces any earlier set
        // for that file; a repeated id changes nothing. This branch always returns true.
        string projFileTmp;
        if (!myIDToProject.TryGetValue(projId, out projFileTmp))
        {
          myIDToProject[projId] = projFile;
          var ids = new JetHashSet<int>();
          myProjectToAllIds[projFile] = ids;
          ids.Add(projId);
        }
      }
      return true;
    }

    private string GetProcessAndThreadInfo()
    {
      return string.Format("{0} {1}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId);
    }
  }
}
