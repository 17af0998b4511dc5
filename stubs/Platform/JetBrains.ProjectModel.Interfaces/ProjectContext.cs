// Stand-in for the platform's context of the projects' code: the target framework that each project is looked at in
// (its first one until another of its own is chosen).
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.ProjectModel.Interfaces
{
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class ProjectContext
  {
    private readonly Dictionary<IProject, TargetFrameworkId> myCurrent = new Dictionary<IProject, TargetFrameworkId>();

    /// <summary>Null for a project that targets no framework.</summary>
    public TargetFrameworkId GetCurrentTargetFrameworkId(IProject project)
    {
      lock (myCurrent)
        return myCurrent.TryGetValue(project, out var current) ? current : project.TargetFrameworkIds.FirstOrDefault();
    }

    /// <summary>False when the project doesn't target the framework.</summary>
    public bool TrySetCurrentTargetFrameworkId(IProject project, TargetFrameworkId targetFrameworkId)
    {
      if (!project.TargetFrameworkIds.Contains(targetFrameworkId))
        return false;
      lock (myCurrent)
        myCurrent[project] = targetFrameworkId;
      return true;
    }
  }
}
