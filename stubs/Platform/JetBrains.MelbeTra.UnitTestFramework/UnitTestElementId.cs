// Stand-in for the unit test framework's id of a test: the project and the target framework it is in.
using JetBrains.ProjectModel;
using JetBrains.Util.Dotnet.TargetFrameworkIds;

namespace JetBrains.MelbeTra.UnitTestFramework
{
  public class UnitTestElementId
  {
    public UnitTestElementId(IProject project, TargetFrameworkId targetFrameworkId)
    {
      Project = project;
      TargetFrameworkId = targetFrameworkId;
    }

    public IProject Project { get; }

    public TargetFrameworkId TargetFrameworkId { get; }
  }
}
