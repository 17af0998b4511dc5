/*
 * Collects build events in one list and tracks which of a given set of project files have not yet
 * reported ProjectFinished. Init resets both for a new build. AddEvent stores each event and
 * crosses off finished projects; when the last pending project is crossed off, it sets
 * AllProjectFinishedEvent so that a waiting thread can read GetAllEvents. All three methods share
 * one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Framework;
using ILogger = JetBrains.Util.ILogger;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class BuildEventStorage
  {
    private readonly List<IBuildEventArgsInfo> myEvents;
    /// <summary>
    /// An AutoResetEvent releases one waiter per Set. It is set only when a removal empties the
    /// pending set, so if Init received no non-empty paths it is never signalled.
    /// </summary>
    public AutoResetEvent AllProjectFinishedEvent;
    private readonly JetHashSet<FileSystemPath> myNotFinishedProjectPaths;
    private readonly object mySyncObject;
    private readonly ILogger myLogger;

    public BuildEventStorage()
    {
      myNotFinishedProjectPaths = new JetHashSet<FileSystemPath>();
      AllProjectFinishedEvent = new AutoResetEvent(false);
      myEvents = new List<IBuildEventArgsInfo>();
      mySyncObject = new object();
      myLogger = Logger.GetLogger(GetType());
    }

    public void Init(IEnumerable<FileSystemPath> projectsPaths)
    {
      lock (mySyncObject)
      {
        var realProjectPaths =  projectsPaths.Where(p => !p.IsEmpty).ToList();
        myLogger.Verbose("Init from: {0}", string.Join(", ", realProjectPaths));
        myNotFinishedProjectPaths.Clear();
        myNotFinishedProjectPaths.AddRange(realProjectPaths);
        myEvents.Clear();
      }
    }

    public void AddEvent(IBuildEventArgsInfo argsInfo)
    {
      lock (mySyncObject)
      {
        myEvents.Add(argsInfo);
        var buildEventArgs = argsInfo as IBuildEventArgsInfoWithMsBuildEvent;
        if (buildEventArgs == null)
        {
          return;
        }
        var projectFinishedEventArgs = buildEventArgs.BuildEventArgs as ProjectFinishedEventArgs;
        if (projectFinishedEventArgs != null)
        {
          // Matching uses parsed paths, so ProjectFile must parse to the same path that Init was
          // given; finishes of other projects are stored but change nothing.
          FileSystemPath projectPath = FileSystemPath.TryParse(projectFinishedEventArgs.ProjectFile);
          if (myNotFinishedProjectPaths.Contains(projectPath))
          {
            myNotFinishedProjectPaths.Remove(projectPath);
            myLogger.Verbose("Remove: {0}", projectPath);
            if (!myNotFinishedProjectPaths.Any())
            {
              myLogger.Verbose("Set event");
              AllProjectFinishedEvent.Set();
            }
          }
        }
      }
    }

    public List<IBuildEventArgsInfo> GetAllEvents()
    {
      lock (mySyncObject)
      {
        myLogger.Verbose("Get events");
        // Returns a copy, so callers can enumerate it while other threads keep adding.
        return myEvents.ToList();
      }
    }
  }
}
