// Stand-in for the platform's open solution: its file and the projects of its project model, a collection of projects.
using System.Collections.Generic;
using JetBrains.Application.changes;
using JetBrains.Application.platforms;
using JetBrains.Application.Threading;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Impl
{
  public class SolutionElement : ISolution, IProjectCollection
  {
    public SolutionElement(FileSystemPath location, SolutionManagerBase solutionManager, ChangeManager changeManager, IShellLocks locks,
      PlatformManager platformManager)
    {
      Location = location;
      SolutionManager = solutionManager;
      SolutionFile = new ProjectFileImpl(location);
    }

    public IProjectFile SolutionFile { get; }

    public FileSystemPath Location { get; }

    public SolutionManagerBase SolutionManager { get; }

    /// <summary>The projects in the order they were created, telling when one is added or removed; nested ones name the
    /// project they nest in.</summary>
    public IList<IProject> Projects { get; } = new JetBrains.DataFlow.ListEvents<IProject>("Projects");

    public IList<IProject> GetAllProjects() => Projects;
  }
}
