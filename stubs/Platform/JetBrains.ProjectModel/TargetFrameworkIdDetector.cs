// Stand-in for the platform's detector of target frameworks: it tells the project file of each project that an update
// of the project model gave another target platform.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  [SolutionInstanceComponent]
  public class TargetFrameworkIdDetector : ITargetFrameworkIdDetector
  {
    public TargetFrameworkIdDetector(Lifetime lifetime, ProjectModelUpdater updater)
    {
      updater.TargetFrameworksChanged.Advise(lifetime, project => TargetFrameworkIdsChanged.Fire(project.ProjectFileLocation));
    }

    public ISignal<VirtualFileSystemPath> TargetFrameworkIdsChanged { get; } = new Signal<VirtualFileSystemPath>();
  }
}
