// Stand-in for the incremental builder's tracker of the projects' changes: the projects marked dirty, all of them when
// the tracker is reloaded; each mark fires the signal of changed files.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Features.SolBuilderDuo.Services.ChangingTracking.Inputs
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ProjectChangeTracker : IProjectChangeTracker, IProjectChangeTrackerReloader
  {
    private readonly ISolution mySolution;
    private readonly HashSet<IProject> myDirtyProjects = new HashSet<IProject>();

    public ProjectChangeTracker(Lifetime lifetime, ISolution solution)
    {
      mySolution = solution;
      FilesChangedSignal = new SimpleSignal(lifetime, "ProjectChangeTracker.FilesChangedSignal");
    }

    public ISimpleSignal FilesChangedSignal { get; }

    public ISolutionDirtyState GetDirtyState(SolutionDirtyStateResetMode mode, ICollection<IProject> projectsToReset = null)
    {
      lock (myDirtyProjects)
        return new DirtyState(myDirtyProjects.ToList());
    }

    public void MarkAllProjectsAsDirty()
    {
      lock (myDirtyProjects)
        myDirtyProjects.UnionWith(mySolution.GetAllProjects());
      FilesChangedSignal.Fire();
    }

    private sealed class DirtyState : ISolutionDirtyState
    {
      public DirtyState(IList<IProject> dirtyProjects)
      {
        DirtyProjects = dirtyProjects;
      }

      public bool SolutionChanged => false;

      public IEnumerable<IProject> ChangedProjects => new IProject[0];

      public IEnumerable<IProject> DirtyProjects { get; }
    }
  }
}
