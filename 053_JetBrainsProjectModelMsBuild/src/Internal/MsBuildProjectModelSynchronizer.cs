/*
 * Builds the project-model tree from an MSBuild solution's projects when the solution opens. The
 * constructor queues one open-time load task per root project. Each task, under a read lock,
 * creates or updates the project, then queues one task per child with that project as parent, so a
 * parent always exists before its children load. A null result or an exception stops descent into
 * that subtree only. With no MSBuild solution, nothing is queued.
 */
using System;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel.MsBuild.Extensions;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.DataStructures;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [SolutionInstanceComponent]
  internal class MsBuildProjectModelSynchronizer
  {
    private readonly ISolutionLoadTasksScheduler myScheduler;
    private readonly MsBuildProjectLoader myProjectLoader;
    private readonly ShellLocks myLocks;
    private readonly ISolution mySolution;

    public MsBuildProjectModelSynchronizer(
      ISolutionLoadTasksScheduler scheduler, MsBuildProjectLoader projectLoader, ShellLocks locks,
      ISolution solution, MsBuildSolution msBuildSolution = null)
    {
      myProjectLoader = projectLoader;
      myLocks = locks;
      mySolution = solution;

      if (msBuildSolution != null)
      {
        // The scheduler is stored only here, which is enough because LoadProject runs only from
        // tasks queued in this branch.
        myScheduler = scheduler;
        foreach (MsBuildProject rootProject in msBuildSolution.RootProjects)
        {
          // The local copy pins the project captured by each queued lambda.
          var tmpProject = rootProject;
          myScheduler.EnqueueTask(new SolutionLoadTask("Scan Hierarchies On SolutionOpen", SolutionLoadTaskKinds.Open,
            () => LoadProject(tmpProject, null)));
        }
      }
    }

    /// <summary>
    /// Roots arrive with a null parent; children receive the project created by their parent's
    /// task.
    /// </summary>
    private void LoadProject(MsBuildProject msBuildProject, IProject parentProject)
    {
      using (myLocks.UsingReadLock())
      {
        IProject project;
        try
        {
          project = myProjectLoader.UpdateOrCreateProject(msBuildProject, parentProject, mySolution);
          // A null project means no project-model counterpart, so none of its children are queued.
          if (project == null)
            return;
        }
        catch (Exception ex)
        {
          // The failure is logged and swallowed so other queued tasks still run; only this subtree
          // is skipped.
          Logger.LogException("Can not update content of project.", ex);
          return;
        }

        // Children are queued rather than loaded recursively, so each child runs later as its own
        // task.
        foreach (MsBuildProject childProject in msBuildProject.ChildProjects)
        {
          var tmpChildProject = childProject;
          myScheduler.EnqueueTask(new SolutionLoadTask("Scan Hierarchies On SolutionOpen", SolutionLoadTaskKinds.Open,
            () => LoadProject(tmpChildProject, project)));
        }
      }
    }
  }
}
