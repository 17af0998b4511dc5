/*
 * Turns project model changes into deferred notifications for local history items. The change
 * manager calls Execute, which walks every item delta of a solution change and drops items that
 * are not valid project files. It queues each file once per batch, keyed both by the file and by
 * its lowercased old path. A recurring task drains the queue every two seconds, resets both keys,
 * and hands each queued change to every history item that listens to project file changes. The
 * queue lock guards the queue and both sets, since Execute and the drain can run on different
 * threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Application.Threading;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryUpdateManager : IChangeProvider
  {
    private class UpdateItem
    {
      public UpdateItem(IProjectFile projectFile, FileSystemPath oldPath)
      {
        ProjectFile = projectFile;
        OldPath = oldPath;
      }

      public IProjectFile ProjectFile { get; private set; }
      public FileSystemPath OldPath { get; private set; }
    }

    private readonly ISolution mySolution;
    private readonly ILocalHistoryManager myHistoryManager;

    private readonly Queue<UpdateItem> myQueue;


    private readonly HashSet<IProjectFile> myProjectItemsUnderUpdate;
    /// <summary>
    /// Holds lowercased full old paths, so two deltas whose old paths differ only in case count as
    /// one change.
    /// </summary>
    private readonly HashSet<string> myOldPathsUnderUpdate;

    protected LocalHistoryUpdateManager()
    {
    }

    public LocalHistoryUpdateManager(Lifetime lifetime, ISolution solution, ChangeManager changeManager, ILocalHistoryManager historyManager, IThreading threading)
    {
      mySolution = solution;
      myHistoryManager = historyManager;
      changeManager.RegisterChangeProvider(this);
      changeManager.AddDependency(this, historyManager);

      myQueue = new Queue<UpdateItem>();
      myProjectItemsUnderUpdate = new HashSet<IProjectFile>();
      myOldPathsUnderUpdate = new HashSet<string>();

      // Runs ProcessUpdates every two seconds until the lifetime ends.
      threading.QueueRecurring(lifetime, "ProcessQueue", TimeSpan.FromSeconds(2), ProcessUpdates);
    }
      
    private void ProcessUpdates()
    {
      IList<UpdateItem> queue;

      lock (myQueue)
      {
        if (myQueue.IsEmpty()) return;

        queue = new List<UpdateItem>(myQueue.Count);
        while (myQueue.Count > 0)
          queue.Add(myQueue.Dequeue());

        // Clearing here, in the same lock as the drain, lets a file queued in this batch be queued
        // again for the next one.
        myProjectItemsUnderUpdate.Clear();
        myOldPathsUnderUpdate.Clear();
      }

      // Handlers run outside the lock, so Execute can keep queueing while this batch is delivered.
      var historyItems = myHistoryManager.History.Where(a => a.ListenToProjectFileChanges).ToList();

      foreach (var changeItem in queue)
      {
        foreach (var historyItem in historyItems)
        {
          historyItem.HandleProjectFileChange(changeItem.ProjectFile, changeItem.OldPath);
        }
      }
    }

    public object Execute(IChangeMap changeMap)
    {
      ProjectModelChange projectChange = changeMap.GetChange<ProjectModelChange>(mySolution);
      if (projectChange == null)
        return null;

      // Opening and closing a solution are not forwarded.
      if (projectChange.IsOpeningSolution || projectChange.IsClosingSolution)
        return null;

      projectChange.VisitItemDeltasRecursively(delegate(ProjectItemChange itemChange)
        {
          var oldLocation = itemChange.OldLocation;

          var projectFile = itemChange.ProjectItem as IProjectFile;

          if (projectFile == null ||
            !projectFile.IsValid())
          {
            // Looks like the project file has been deleted and is no longer valid
            // Unfortunately we don't keep track of deleted project files at this point (for now)
            return;
          }

          lock (myQueue)
          {
            if (myProjectItemsUnderUpdate.Contains(projectFile))
              return;

            if (myOldPathsUnderUpdate.Contains(oldLocation.FullPath.ToLowerInvariant()))
              return;

            myQueue.Enqueue(new UpdateItem(projectFile, oldLocation));
            myProjectItemsUnderUpdate.Add(projectFile);
            myOldPathsUnderUpdate.Add(oldLocation.FullPath.ToLowerInvariant());
          }
        });


      return null;
    }
  }
}
