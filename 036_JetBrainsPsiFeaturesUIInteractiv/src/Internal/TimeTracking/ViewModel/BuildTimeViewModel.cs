/*
 * Keeps a flat tree of build times, one node per project in the solution. The constructor joins a
 * cleanable model, the presenter and a descriptor into a tree view model, and subscribes to the
 * descriptor's RefreshRequested signal. Each refresh is run or queued under a read lock. It then
 * clears the model, inserts one root-level ProjectBuildInfo for each project with positive build
 * time, in name order, and calls Update.
 */
#region

using System.Linq;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.TreeModels;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.CopyLocal.ViewModel;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Services;

#endregion

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Internal.TimeTracking.ViewModel
{
  internal class BuildTimeViewModel : AAutomation
  {
    private readonly Lifetime myLifetime;
    private readonly ISolution mySolution;
    private readonly IShellLocks myLocks;
    private readonly IProjectBuildTimeMap myProjectBuildTimeMap;
    private readonly TreeSimpleCleanableModel myModel;

    public BuildTimeViewModel(Lifetime lifetime, ISolution solution, IShellLocks locks, IProjectBuildTimeMap projectBuildTimeMap)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myLocks = locks;
      myProjectBuildTimeMap = projectBuildTimeMap;

      myModel = new TreeSimpleCleanableModel();
      var buildTimeTreeDescriptor = new BuildTimeTreeDescriptor(lifetime, solution, myModel, new BuildTimePresetner());

      Tree = new BuildTimeTreeViewModel(buildTimeTreeDescriptor, locks);

      buildTimeTreeDescriptor.RefreshRequested.Advise(lifetime, BeginRefresh);
      // Ending this view model's lifetime also terminates the descriptor's own lifetime
      // definition.
      lifetime.AddAction(() => buildTimeTreeDescriptor.LifetimeDefinition.Terminate());
    }

    public BuildTimeTreeViewModel Tree { get; private set; }

    private void BeginRefresh()
    {
      // Refresh reads the solution's projects, so it runs under a read lock, either now or queued
      // for as long as myLifetime lasts.
      myLocks.ExecuteOrQueueReadLock(myLifetime, "BuildTimeViewModel::Refresh", Refresh);
    }

    private void Refresh()
    {
      // Old nodes are removed first, so a repeated refresh does not duplicate entries.
      myModel.Clean();

      // Sorting by name fixes the insertion order, e.g. projects "Web", "Core" are inserted as
      // Core, then Web.
      var projects = mySolution.GetAllProjects().OrderBy(x => x.Name).ToList();
      foreach (var project in projects)
      {
        var projectBuildTime = myProjectBuildTimeMap.GetProjectBuildTime(project);

        // A project whose recorded time is TimeSpan.Zero or less gets no node.
        if (projectBuildTime > System.TimeSpan.Zero)
        {
          // A null parent places the node at the root, which keeps the tree one level deep.
          myModel.Insert(null, new ProjectBuildInfo(project, projectBuildTime));
        }
      }

      // Called once, after all inserts.
      myModel.Update();
    }
  }

  internal class ProjectBuildInfo
  {
    public ProjectBuildInfo(IProject project, System.TimeSpan buildTime)
    {
      Project = project;
      BuildTime = buildTime;
    }

    public IProject Project { get; private set; }

    public System.TimeSpan BuildTime { get; private set; }
  }
}
